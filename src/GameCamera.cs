/*
 * Sets the static current field to this object's camera just before that camera renders, if it is
 * enabled.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    public static Camera current;

    Camera cam;

    void Start()
    {
        cam = camera;
    }

    void OnPreRender()
    {
        if (cam && cam.enabled)
            current = cam;
    }
}
