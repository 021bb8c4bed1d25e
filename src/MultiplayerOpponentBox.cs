/*
 * Shows one opponent's name and avatar and, in loader boxes, the opponent's car and race position.
 * OnEnable fills the labels from the assigned or current opponent and starts loading the avatar:
 * content URIs use the controller's cached player texture or the platform profile-image loader,
 * and other URLs are downloaded. An empty URL shows noPicSprite, while a failed download leaves
 * the current sprite.
 */
using System;
using System.Collections;
using Prime31;
using UnityEngine;

public class MultiplayerOpponentBox : MonoBehaviour
{
    static string logTag = "[AMPOpBox] ";
    public TextMesh nameLabel;
    public SpriteRenderer spriteRend;
    public Opponent source;
    public bool isLoader;
    public TextMesh position;
    public TextMesh carName;

    public Sprite noPicSprite;

    public void SetTextProperty(TextMesh label, string property)
    {
        // Null or empty text leaves the label unchanged; longer text is cut through ShortenTo(19).
        if (!string.IsNullOrEmpty(property) && label!=null)
        {
            label.text = property.ShortenTo(19);
        }
    }

    public void SetAvatar(string avatarUrl)
    {
        if (!string.IsNullOrEmpty(avatarUrl))
        {
            if(avatarUrl.Contains("content://"))
            {
                if(MultiplayerController.instance.playerAvatarTex != null)
                {
                    spriteRend.sprite = ConvertFromTexture(MultiplayerController.instance.playerAvatarTex);
                }
                else
                {
                    // Subscribed before the request so the loaded-image event is not missed;
                    // ProfileImageLoaded and OnDisable remove the handler.
                    GooglePlayServicesEventListener.profileImageLoadedAtPath += ProfileImageLoaded;
                    if (avatarUrl.Contains("http"))
                        StartCoroutine(LoadMultiplayerAvatar(avatarUrl));
                    else
                        PlayGameServices.loadProfileImageForUri(avatarUrl);
                }
            }
            else
            {              
                StartCoroutine(LoadMultiplayerAvatar(avatarUrl));
            }
        }
        else
        {
            spriteRend.sprite = noPicSprite;
        }
    }

    void OnEnable()
    {
        if (isLoader)
            source = MultiplayerController.instance.currentOpponent;

        if (source != null)
        {
            SetTextProperty(nameLabel, source.name);
            SetAvatar(source.multiplayerAvatarUrl);
        }

        if (isLoader)
        {
            SetTextProperty(carName, CarManager.Instance.GetCar(source.carParams.id).displayName);
            if (Race.current.RaceVariant == Race.RaceVariants.MULTIPLAYER_ONLINE)
            {
                InfluenceRaceGroup group = RaceManager.Instance.GetTierData(Race.current.raceData.Tier).influenceRaceGroup;
                // Place counts down as the group advances: MaxStep 10 and CurrentStep 3 give 7,
                // shown through IntToOrdinal.
                int place = group.MaxStep - group.CurrentStep;
                SetTextProperty(position, place.IntToOrdinal());
            }
            else
            {
                position.gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        GooglePlayServicesEventListener.profileImageLoadedAtPath -= ProfileImageLoaded;
    }

    void ProfileImageLoaded(string path)
    {
        GooglePlayServicesEventListener.profileImageLoadedAtPath -= ProfileImageLoaded;
        Texture2D tex = MultiplayerController.LoadPNG(path);
        spriteRend.sprite = ConvertFromTexture(tex);
    }

    IEnumerator LoadMultiplayerAvatar(string avatarUrl)
    {
        WWW downloadAvatar = new WWW(avatarUrl);
        yield return downloadAvatar;
        // On error nothing changes, so the previous sprite stays; the request is disposed either
        // way.
        if(downloadAvatar.error != null)
        {
            
        }
        else
        {
            spriteRend.sprite = ConvertFromTexture(downloadAvatar.texture);
            MultiplayerController.instance.opponentAvatarTex = downloadAvatar.texture;
        }
        downloadAvatar.Dispose();
    }

    Sprite ConvertFromTexture(Texture2D tex)
    {
        // Uses the whole texture with a centre pivot at 0.75 pixels per unit, so a 96-pixel-wide
        // image spans 128 world units.
        Rect rect = new Rect(0,0,tex.width, tex.height);
        return Sprite.Create(tex,rect,new Vector2(0.5f,0.5f),0.75f);
    }
}
