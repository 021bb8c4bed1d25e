/*
 * Keeps one persistent ambient-audio object and crossfades between its ambient and carrier
 * sources. The object is spawned from a prefab on first use and kept across scene loads.
 * SetForCarrier and Reset each switch mode with a two-step sequence: the outgoing source fades to
 * 0 over one second, then the incoming one rises to 1 over the next. Afterwards StopIfMute stops
 * whichever source is left silent.
 */
using UnityEngine;
using DG.Tweening;

public class AmbientAudio : MonoBehaviour {

	private static AmbientAudio instance;

	public ImprovedAudioSource ambientSource;
	public ImprovedAudioSource carrierSource;

    /// <summary>
    /// True between SetForCarrier and Reset, so each of them acts only when the mode really changes
    /// and repeated calls start no new fade.
    /// </summary>
    bool isCarrier;

    public static AmbientAudio Instance {
		get 
		{
			EnsureCreated();
			return instance;
		}
	}
	
	public static void EnsureCreated()
	{
		if(instance == null)
			Create();
	}
	
	private static void Create()
	{
		instance = CreationHelper.Spawn<AmbientAudio>("Prefabs/_Ambient", Vector3.zero);
		instance.Init();
		DontDestroyOnLoad(instance.gameObject);
    }

    void Init()
    {
 
        carrierSource.Init();
		// The carrier starts silent, so the first SetForCarrier fade rises from zero.
		carrierSource.Volume = 0.0f;
    }

    public void Play()
    {
        ambientSource.Play();
    }

    public void SetVolume(float vol)
    {
        ambientSource.Volume = vol;
    }

    public void StopIfMute()
    {
        // A threshold of 0.01 treats nearly faded sources as mute; a source left at any audible
        // volume keeps playing.
        if (ambientSource.Volume < 0.01f)
        {
            ambientSource.Stop();
        }

        if(carrierSource.Volume < 0.01f)
        {
            carrierSource.Stop();
        }
    }

    public void Stop()
    {
        ambientSource.Stop();
    }

    public void Reset()
    {
        if (isCarrier)
        {
            isCarrier = false;
            // Killing by the shared id stops a half-finished crossfade in either direction, and
            // the new tweens start from whatever volumes it left.
            DG.Tweening.DOTween.Kill("ambient_fade_tween");
            // The restart is needed because StopIfMute may have stopped the ambient source after
            // the previous fade.
            ambientSource.Play();

            var seq = DG.Tweening.DOTween.Sequence();
            seq.SetId("ambient_fade_tween");
            seq.Append(DG.Tweening.DOTween.To((x) => { carrierSource.Volume = x; }, carrierSource.Volume, 0f, 1f));
            seq.Append(DG.Tweening.DOTween.To((x) => { ambientSource.Volume = x; }, ambientSource.Volume, 1f, 1f));
            seq.OnComplete(StopIfMute);
        }
    }


    public void SetForCarrier()
	{
		if(!isCarrier)
		{
			isCarrier = true;
            DG.Tweening.DOTween.Kill("ambient_fade_tween");
            carrierSource.Play();

            var seq = DG.Tweening.DOTween.Sequence();
            seq.SetId("ambient_fade_tween");
            seq.Append(DG.Tweening.DOTween.To((x) => { ambientSource.Volume = x; }, ambientSource.Volume, 0f, 1f));
            seq.Append(DG.Tweening.DOTween.To((x) => { carrierSource.Volume = x; }, carrierSource.Volume, 1f, 1f));
            seq.OnComplete(StopIfMute);
        }
	}
}
