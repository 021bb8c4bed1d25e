/*
 * Accumulates body-animation offsets for one car model in a list of float slots and drives them
 * with tweens. Init must run first: it stores the model and body pose and creates slot 0, which
 * the rev methods treat as the engine value. SetForStart, SetForShift and SetForNitro each append
 * a slot and tween it along their curve, and TotalVal sums all slots, clamped to ±tiltMax.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class CarModelAnimation : MonoBehaviour
{

    public CarModel carModel;

    [System.Serializable]
    public class DataGroup
    {
        public AnimationCurve curve;
        public float time;
        public float amplitude;

        /// <summary>
        /// Scales the curve by the amplitude; for example, a curve value of 0.5 with amplitude 4
        /// gives 2.
        /// </summary>
        public float ValueAt(float progress)
        {
            return curve.Evaluate(progress) * amplitude;
        }
    }

    public DataGroup rev;
    public DataGroup revInteria;
    Tweener revInteriaTween;
    public DataGroup start;
    public DataGroup shift;
    public DataGroup nitro;
    public DataGroup bodyBobbing;

    bool bobbingEnabled;

    /// <summary>
    /// Slot 0 is the rev value; later slots come from start, shift and nitro and stay in the list
    /// after their tweens end.
    /// </summary>
    List<float> vals = new List<float>();

    public Vector3 initialBodyTilt;
    public Vector3 currentBodyTilt;
    public float initialY;
    float currentY;
    public float tiltMax;

    float lastRpm;

    public void Init(CarModel carModel)
    {
        vals.Add(0f);

        this.carModel = carModel;
        this.initialBodyTilt = this.currentBodyTilt = carModel.bodyGroup.localEulerAngles;
        this.initialY = carModel.bodyGroup.localPosition.y;
    }

    bool wasRevvingUp;

    public void SetForRevUp(float rpmProgress)
    {
        // The first rev-up after a rev-down kills the settling tween, so it cannot overwrite the
        // lerp below.
        if (!wasRevvingUp)
        {
            if (revInteriaTween != null && revInteriaTween.IsActive())
            {
                revInteriaTween.Kill();
            }
        }

        // This moves a fraction of the gap each frame. For example, from 0 toward 10 at a frame
        // time of 0.02 s, it gives 0.8.
        vals[0] = Mathf.Lerp(vals[0], rev.ValueAt(rpmProgress), Time.deltaTime * 4f);
        wasRevvingUp = true;
    }

    public void SetForRevDown(float rpmProgress)
    {
        if (wasRevvingUp)
        {
            if (revInteriaTween != null && revInteriaTween.IsActive())
            {
                revInteriaTween.Kill();
            }
            // Runs only on the change from revving up to revving down, easing slot 0 back to zero
            // over revInteria.time.
            revInteriaTween = DOTween.To(x => vals[0] = x, vals[0], 0f, revInteria.time).SetEase(revInteria.curve);
            wasRevvingUp = false;
        }
    }

    public void SetForStart()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;

        DOTween.To(delegate(float x)
        {
            vals[valIndex] = start.ValueAt(x);
        }, 0f, 1f, start.time);

        DOTween.To(delegate(float x)
        {
            // At the start, the rev value eases to zero over rev.time while the new slot plays the
            // start curve.
            vals[0] = x;
        }, vals[0], 0f, rev.time).SetEase(Ease.InOutSine);

        this.carModel.PlayBikerAnimation();
    }

    public void SetForNitro()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;

        DOTween.To(delegate(float x)
        {
            vals[valIndex] = nitro.ValueAt(x);
        }, 0f, 1f, nitro.time);
    }

    public void SetForShift()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;

        DOTween.To(delegate(float x)
        {
            vals[valIndex] = shift.ValueAt(x);
        }, 0f, 1f, shift.time);
    }

    void LateUpdate()
    {
    }

    public void EnableBobbing()
    {
    }

    float TotalVal()
    {
        float val = 0f;

        for (int i = 0; i < vals.Count; i++)
        {
            val += vals[i];
        }

        // The sum is clamped; for example, slots 3 and 5 with tiltMax 6 return 6.
        val = Mathf.Clamp(val, -tiltMax, tiltMax);
        return val;
    }
}
