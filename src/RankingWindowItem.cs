using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingWindowItem : MonoBehaviour {
	public TextMesh positionDisplay;
	public TextMesh nameDisplay;
	public TextMesh carDisplay;
	
	public SpriteRenderer trophyDisplay;
	public SpriteRenderer underlay;
	public MeshRenderer multiplayerAvatar;
	string mpAvatarUrl;
	LoadingSpinner loadingSpinner;

	public Texture2D defaultPicTex;

	#if UNITY_ANDROID && !UNITY_EDITOR
	void OnEnable() {
		if (MultiplayerController.CanUseMultiplayer()) {
			loadingSpinner = multiplayerAvatar.GetComponentInChildren<LoadingSpinner>();
			if (!string.IsNullOrEmpty(mpAvatarUrl)) {
				if (mpAvatarUrl.Contains("content://")) {
					Prime31.GooglePlayServicesEventListener.profileImageLoadedAtPath += ProfileImageLoaded;
				} else {
					StartCoroutine(LoadMultiplayerAvatar(mpAvatarUrl));
				}
			} else {
				if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
			}
		}
	}

	void OnDisable() {
		Prime31.GooglePlayServicesEventListener.profileImageLoadedAtPath -= ProfileImageLoaded;
	}

	void ProfileImageLoaded(string path) {
		Prime31.GooglePlayServicesEventListener.profileImageLoadedAtPath -= ProfileImageLoaded;
		SetPlayerPicture(MultiplayerController.LoadPNG(path));
		if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
	}
#elif UNITY_IOS || UNITY_EDITOR
	void OnEnable() {
		if(MultiplayerController.CanUseMultiplayer()) {
			loadingSpinner = multiplayerAvatar.GetComponentInChildren<LoadingSpinner>();
			if (!string.IsNullOrEmpty(mpAvatarUrl)) {
				StartCoroutine(LoadMultiplayerAvatar(mpAvatarUrl));
			} else {
				if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
			}
		}
	}
#endif

	public void Set(int position, string name, string carName, Sprite trophySprite, Sprite underlaySprite, string mpAvatarUrl = null, bool isPlayer = false) {
		positionDisplay.text = FormatHelper.IntToOrdinal(position);

		int charLength = 12;
		if (MultiplayerController.CanUseMultiplayer()) {
			charLength = 25;
		}

		if (!string.IsNullOrEmpty(name)) {
			nameDisplay.text = name.ShortenTo(charLength);
		}
		carDisplay.text = carName;
		trophyDisplay.sprite = trophySprite;
		underlay.sprite = underlaySprite;

		this.mpAvatarUrl = string.Empty;
		if (multiplayerAvatar != null) {
			loadingSpinner = multiplayerAvatar.GetComponentInChildren<LoadingSpinner>();
			if (isPlayer && MultiplayerController.instance.playerAvatarTex != null) {
				SetPlayerPicture(MultiplayerController.instance.playerAvatarTex);
				if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
			} else if (defaultPicTex) {
				SetPlayerPicture(defaultPicTex);
			}
		}

		if (!string.IsNullOrEmpty(mpAvatarUrl) && !isPlayer) {
			this.mpAvatarUrl = mpAvatarUrl;
			if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(true);
		} else {
			if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
		}

	}

	IEnumerator LoadMultiplayerAvatar(string avatarUrl) {
		WWW www = new WWW(avatarUrl);
		yield return www;
		if (www.error == null) {
			SetPlayerPicture(www.texture);
		}
		if (loadingSpinner != null) loadingSpinner.gameObject.SetActive(false);
	}

	Sprite ConvertFromTexture(Texture2D tex) {
		Rect rect = new Rect(0, 0, tex.width, tex.height);
		return Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 0.75f);
	}

	public void SetPlayerPicture(Texture2D tex) {
		float aspectRatio = (float)tex.width / tex.height;
		multiplayerAvatar.transform.localScale = new Vector3(multiplayerAvatar.transform.localScale.x * aspectRatio, multiplayerAvatar.transform.localScale.y, multiplayerAvatar.transform.localScale.z);
		multiplayerAvatar.material.shader = Shader.Find("Unlit/Texture");
		multiplayerAvatar.material.mainTexture = tex;
	}
}
