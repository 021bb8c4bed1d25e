/*
 * An empty subclass of MonoBehaviour that adds no members of its own.
 */
using UnityEngine;

public class NamespacedMonoBehaviour : MonoBehaviour
{

}
