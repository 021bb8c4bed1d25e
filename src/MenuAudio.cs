/*
 * Plays menu music, crossfades between ambient and garage audio, and fires one-shot menu sounds
 * from the assigned sources. The static instance is set in Awake and cleared in OnDestroy.
 * musicIndex is static, so it carries over between instances and the track alternates.
 * SwitchToGarage and SwitchFromGarage share one tween, and when it ends StopMuteSources stops
 * whichever side has gone silent.
 */
using UnityEngine;
using DG.Tweening;

public class MenuAudio : MonoBehaviour
{
    static int? musicIndex;

    public AudioClip music1;
    public AudioClip music2;
    public ImprovedAudioSource musicSource;
    public ImprovedAudioSource garageSource;

    public static MenuAudio instance;
    static AmbientAudio ambient;

    void Awake()
    {
        instance = this;

        AmbientAudio.EnsureCreated();
    }

	Tweener currentTween;

    void Start()
    {
        // The first start picks 0 or 1 at random, since Range excludes 2; each later start flips
        // the value. Without music2, music1 plays either way.
        if( musicIndex.HasValue )
        {
            musicIndex = musicIndex.Value == 1 ? 0 : 1;
        }
        else
        {
            musicIndex = Random.Range( 0, 2 );
        }

        musicSource.Clip = musicIndex == 0 || !music2 ? music1 : music2;
        musicSource.Play();
    }

    public void PlayCurrencyUp()
    {
        currencyUpSource.Play();
        this.Reinvoke( StopCurrencyUp, 1f );
    }

    void StopCurrencyUp()
    {
        currencyUpSource.Stop();
    }

    public void PlayShopGratification()
    {
        // Restarts both sources if either is still playing, then plays the ka-ching 0.5 s after
        // the gratification sound.
        if( gratifSource.IsPlaying || kaChingSource.IsPlaying )
        {
            gratifSource.Stop();
            kaChingSource.Stop();
        }

        gratifSource.Play();
        this.Reinvoke( PlayKaChing, 0.5f );    
    }

	public void PlayGratification()
	{
        gratifSource.Play();
	}

    void PlayKaChing()
    {
        kaChingSource.Play();
    }

    public void PlayResultsRoll()
    {
        resultsRollSource.Play();
    }

    public void PlayButtonSound()
    {
        buttonSoundSource.Play();
    }

    public void PlaySwish()
    {
        swishSource.Play();
    }

    public void PlayWoosh2()
    {
        woosh2Source.Play();
    }

    public void PlayWinImpact()
    {
        winImpactSource.Play();
    }

    public void SwitchToGarage()
    {
        // Killing the previous tween keeps a half-finished fade from writing volumes alongside the
        // new one.
        if( currentTween != null && currentTween.IsActive() )
        {
            currentTween.Kill();
        }

		currentTween = DOTween.To( ChangeSource, 1f, 0f, 1f )
            .OnComplete( StopMuteSources ); 

        garageSource.Play();
    }

    public void SwitchFromGarage()
    {
        if( currentTween != null && currentTween.IsActive() )
        {
            currentTween.Kill();
        }

		currentTween = DOTween.To( ChangeSource, 0f, 1f, 1f )
			.OnComplete( StopMuteSources );

        AmbientAudio.Instance.Play();
    }

	/// <summary>
	/// Progress 1 means ambient at full volume and garage silent, and 0 the reverse; 0.3 gives
	/// ambient 0.3 and garage 0.7.
	/// </summary>
	void ChangeSource( float progress )
	{
		AmbientAudio.Instance.SetVolume( progress );
		garageSource.Volume = 1f - progress;
	}

	void StopMuteSources()
	{
        if( garageSource.Volume < 0.01f )
        {
            garageSource.Stop();
        }

		AmbientAudio.Instance.StopIfMute();
	}

    public ImprovedAudioSource currencyUpSource;
    public ImprovedAudioSource gratifSource;
    public ImprovedAudioSource kaChingSource;

	public ImprovedAudioSource buttonSoundSource;

	public ImprovedAudioSource resultsRollSource;

    public ImprovedAudioSource swishSource;
    public ImprovedAudioSource woosh2Source;
    public ImprovedAudioSource winImpactSource;

    void OnDestroy()
    {
        instance = null;
    }
}
