// Stand-in for the privacy-policy dialog (MIVEFEN.Other.Info): shows the policy with an Accept button until the player has accepted it once.
using System;
using UnityEngine;

namespace MIVEFEN.Other.Info
{
	public class PrivacyPolicy : MonoBehaviour
	{
		const string AcceptedPrefsKey = "PrivacyPolicyAccepted";

		public static event Action<bool> onClosed;

		void Start()
		{
			if (PlayerPrefs.GetInt(AcceptedPrefsKey, 0) == 1)
			{
				Close();
				return;
			}

			GameObject title = new GameObject("policy");
			title.transform.parent = transform;
			title.AddComponent<TextMesh>().text = "Privacy policy";

			GameObject accept = new GameObject("accept");
			accept.transform.parent = transform;
			accept.AddComponent<TextMesh>().text = "Accept";
			accept.AddComponent<PrivacyPolicyAcceptButton>().dialog = this;
		}

		internal void Accept()
		{
			PlayerPrefs.SetInt(AcceptedPrefsKey, 1);
			PlayerPrefs.Save();
			Close();
		}

		void Close()
		{
			if (onClosed != null)
			{
				onClosed(true);
			}
			gameObject.SetActive(false);
		}
	}

	public class PrivacyPolicyAcceptButton : MonoBehaviour
	{
		internal PrivacyPolicy dialog;

		void OnMouseUpAsButton()
		{
			dialog.Accept();
		}
	}
}
