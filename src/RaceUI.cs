/*
 * Runs the heads-up display and touch controls for one race. Unity calls Awake and Start, then
 * Update every frame. Callers also drive it through SetCar, SetForRaceState, StartCountdown and
 * SetForFinished. Update reads the focused car each frame and passes the throttle button to it. It
 * also colours the shift button by the current shift timing, drives the town-reflection materials
 * from speed, and refreshes the time text and both progress bars. Tutorial steps add prompts on
 * top, and many of them freeze play by setting Time.timeScale to 0 until a button handler sets it
 * back to 1. Pause, resume, restart and quit are handed on to RaceControl.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class RaceUI : MonoBehaviour, IEscapeBackable
{
    public RaceControl control;
    public MTouchSCamController input;

    /// <summary>
    /// Held to rev before the start. Update passes its isPressed to the car every frame, and the
    /// first press begins revving.
    /// </summary>
    [Space(20f)] public RaceUIBoolButton throttle;
    public NitroButton nitroButton;
    public ShiftButton gearUp;
    public GameObject pauseButton;

    [Space(20f)] public RaceClock clock;
    public RaceNitro nitroClock;
    /// <summary>
    /// Null until SetCar runs. Update skips all car-driven work while it is unset, but
    /// SetForRaceState(Started) and the button actions use it without a check, so SetCar has to
    /// come first.
    /// </summary>
    private Car focusedCar;
    /// <summary>
    /// Set by ManualStartCountdown so that only the first throttle press starts revving. Nothing
    /// here resets it.
    /// </summary>
    private bool startedRevving;

    public RaceCountdown countdown;

    public RaceProgressBar playerProgressBar;
    public RaceProgressBar opponentProgressBar;
    public TextMesh timeDisplay;

    /// <summary>
    /// Index 0 colours the player's bar. The opponent's bar uses the opponent's car tier as the
    /// index, so with these six entries a tier outside 0–5 throws.
    /// </summary>
    public Color[] progressBarColors = new Color[6]
    {
        new Color(0.72f, 0.72f, 0.72f), // medium grey
        new Color(0.2f, 0.62f, 0.83f), // Blue
        new Color(0.52f, 0.76f, 0.16f), // Green (Lime)
        new Color(0.93f, 0.7f, 0.2f), //Orange
        new Color(0.89f, 0.2f, 0.16f), //Red
        new Color(0.49f, 0.55f, 0.54f) //grey
    };

    #region TUTORIAL

    /// <summary>
    /// Static so that ShiftButton can read it. While true, both the shift button's touch-down and
    /// GearUpAction ignore shifts. It is set by the nitro prompt and cleared by NitroAction and
    /// OnDestroy.
    /// </summary>
    public static bool tutorialNitroShiftBlock = false;

    private bool tutorialActive = false;
    private TutorialStep tutorialStep;
    /// <summary>
    /// Counts too-early shifts in this race. The first two show a notice, and from the third on the
    /// restart popup appears instead.
    /// </summary>
    private int tutorialFails;
    private RaceTutorialElements tutorialElements;

    #endregion

    public RacePauseWindow pauseWindow;
    public GameObject overlay;
    public Material overlayMat;
    /// <summary>
    /// Built paused and with auto-kill off so that Flash can restart it again and again. It is
    /// killed in OnDestroy.
    /// </summary>
    private Tweener flashTween;
    public GameObject fadeOverlay;
    public GameObject skipIntroCollider;
    public FinishDisplay finishDisplay;

    /// <summary>
    /// This and lastGear hold last frame's values. They are saved at the end of Update so the next
    /// frame can spot a change of shift type or gear.
    /// </summary>
    private Car.ShiftType lastShiftType;
    private int lastGear;

    /// <summary>
    /// Once SuppressFade sets this, FadeOut does nothing for the rest of this object's life.
    /// </summary>
    private bool suppressFade;
    private bool raceEnding;
    private bool isFirstSession;

    #region Town reflection config

    public GameObject[] townReflectionObjects;
    public Material[] townReflectionMats;
    /// <summary>
    /// With these defaults, Update sets each material's _Speed to speed × 0.1 and its alpha to
    /// speed/100, clamped to 0–1, × 0.15. For example, speed 50 gives _Speed 5 and alpha 0.075, and
    /// any speed of 100 or more gives alpha 0.15.
    /// </summary>
    public float townReflectionSpeedFactor = .1f;
    public float townReflectionMaxAlpha = .15f;
    public float townReflectionMaxAlphaSpeed = 100;

    #endregion

    private RaceVariant raceVariant;

    #region Multiplayer

    public GameObject multiplayerBars;

    public MultiplayerOpponentBox playerBox;
    public MultiplayerOpponentBox opponentBox;

    public GameObject noPause;
    /// <summary>
    /// Stops repeated pause attempts from rescheduling the 3-second multiplayer notice while it is
    /// still shown.
    /// </summary>
    private bool showingNoPause;

    #endregion

    private void Awake()
    {
        // Tutorial mode lasts until the tutorial is done or the ZeroRacesAfterRanking step is
        // reached. The step is cached here for most checks, though CountdownFinished,
        // TutorialEarlyNoticeShow and NitroAction read TutorialManager.Instance.Step live.
        this.tutorialActive = !TutorialManager.Instance.IsDone() && !TutorialManager.Instance.StepIsDone(TutorialStep.ZeroRacesAfterRanking);
        this.tutorialStep = TutorialManager.Instance.Step;
        this.tutorialElements = GetComponentInChildren<RaceTutorialElements>();

        // Deregistered in OnDestroy.
        EscapeButtonHandler.Register(this);
    }

    private void Start()
    {
        // Built first so that Flash always finds a paused tween to restart.
        this.CreateFlashTween();

        this.raceVariant = Race.current.RaceVariant;
        if (this.raceVariant == RaceVariant.Daily) { this.pauseWindow.SetForDaily(); }

        this.playerProgressBar.SetBarColor(this.progressBarColors[0]);
        this.isFirstSession = GameSessionInfo.IsFirst();

        Race race = Race.current;
        if (race.opponent != null)
        {
            // For example, a tier-3 opponent gets index 3, which is orange.
            this.opponentProgressBar.SetBarColor(this.progressBarColors[race.opponent.GetCarTier()]);
        }

        // SoloRace shows the rev hint, InitialOpponentRace shows the perfect-start hint, and any
        // other step shows the keep-green hint. The last two are placed at the clock's perfect
        // point.
        if (this.tutorialActive)
        {
            if (this.tutorialStep == TutorialStep.SoloRace)
            {
                this.tutorialElements.rev.SetActive(true);
            }
            else if (this.tutorialStep == TutorialStep.InitialOpponentRace)
            {
                this.tutorialElements.perfectEssential.SetActive(true);
                this.tutorialElements.perfectEssential.transform.SetPositionXY(this.clock.perfectPoint.position);
            }
            else
            {
                this.tutorialElements.keepGreen.SetActive(true);
                this.tutorialElements.keepGreen.transform.SetPositionXY(this.clock.perfectPoint.position);
            }

            // The pause button is hidden only for tutorial-variant races played while tutorial
            // mode is on.
            if (Race.current.RaceVariant == RaceVariant.Tutorial && pauseButton)
            {
                pauseButton.SetActive(false);
            }
        }

        // On weaker hardware the reflection objects are switched off, but Update still writes to
        // the reflection materials.
        if (!Device.IsHardwareDecent())
        {
            foreach (GameObject obj in this.townReflectionObjects)
            {
                obj.SetActive(false);
            }
        }

        // Fills the player and opponent boxes and shows the multiplayer bars.
        if (MultiplayerController.CanUseMultiplayer(this.raceVariant))
        {
            InitMultiplayer();
        }
    }

    public void RaceWillEnd()
    {
        this.pauseButton.SetActive(false);
    }

    public void FadeFromBlack()
    {
        this.fadeOverlay.SetActive(true);
        // Fades the overlay's alpha to 0 over 1 second and then deactivates it. HideFadeOverlay
        // checks that the object still exists before deactivating it.
        this.fadeOverlay.renderer.material.DOFade(0f, 1f).OnComplete(this.HideFadeOverlay);
    }

    private void HideFadeOverlay()
    {
        if (this.fadeOverlay)
        {
            this.fadeOverlay.SetActive(false);
        }
    }

    /// <summary>
    /// Before the start only the throttle is usable. On Started the throttle hides, shifting opens,
    /// and nitro can be pressed only if the car has nitro time left. Finished locks everything, and
    /// an unknown state throws.
    /// </summary>
    public void SetForRaceState(RaceControl.State state)
    {
        switch (state)
        {
            case RaceControl.State.NotStarted:
                nitroButton.pressable = false;
                throttle.SetActive(true);
                gearUp.pressable = false;
                break;
            case RaceControl.State.Revving:
                nitroButton.pressable = false;
                throttle.SetActive(true);
                gearUp.pressable = false;
                break;
            case RaceControl.State.Started:
                nitroButton.pressable = this.focusedCar.NitroCurrentTime > 0;
                throttle.SetActive(false);
                gearUp.pressable = true;
                this.clock.RaceStarted();
                break;
            case RaceControl.State.Finished:
                nitroButton.pressable = false;
                throttle.SetActive(false);
                gearUp.pressable = false;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Does nothing while the countdown is already playing. This matters because Update calls this
    /// every frame while a solo-tutorial rev stays perfect, and the quick restart calls it too.
    /// </summary>
    public void StartCountdown()
    {
        if (!this.countdown.IsPlaying())
        {
            this.countdown.Play(CountdownFinished);
            this.control.CountdownStarted();

            // Schedules RaceControl's CountdownAlmostFinished with a 2.5-second delay.
            this.control.Invoke(this.control.CountdownAlmostFinished, 2.5f);

            // Start events are recorded only in the first session with tutorial mode on. For the
            // street, ranking and boss steps an event is added only when the race variant matches,
            // so other races played during those steps are not counted.
            if (isFirstSession && this.tutorialActive)
            {
                switch (this.tutorialStep)
                {
                    case TutorialStep.SoloRace:
                        Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object>() {{"tut_race1_start", 1}});
                        break;
                    case TutorialStep.InitialOpponentRace:
                    case TutorialStep.InitialOpponentRaceLost:
                        Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object>() {{"tut_race2_start", 1}});
                        break;
                    case TutorialStep.ZoneRace:
                    case TutorialStep.ZoneRaceExplained:
                        if (this.raceVariant == RaceVariant.Zone)
                        {
                            Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object>() {{"street_start", 1}});
                        }

                        break;
                    case TutorialStep.InfluenceRace:
                    case TutorialStep.InfluenceRaceExplained:
                        if (this.raceVariant == RaceVariant.Influence)
                        {
                            Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object>() {{"ranking_start", 1}});
                        }

                        break;
                    case TutorialStep.BossRace:
                    case TutorialStep.BossRaceExplained:
                        if (this.raceVariant == RaceVariant.Boss)
                        {
                            Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object>() {{"boss_start", 1}});
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Called by the countdown when it ends. In the InitialOpponentRace step, a start that is not
    /// perfect raises a counter kept on TutorialManager. Below maxPerfectRetries the game freezes
    /// and offers a quick restart instead of starting. For example, with a limit of 3, misses one
    /// and two bring up the popup and miss three lets the race start.
    /// </summary>
    public void CountdownFinished()
    {
        if (this.tutorialActive)
        {
            // The keep-green hint applies only during the countdown.
            this.tutorialElements.keepGreen.SetActive(false);

            // DA FAIL PERFECT START
            if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
            {
                ++TutorialManager.Instance.timesFailedPerfectStart;

                if (TutorialManager.Instance.timesFailedPerfectStart < GameData.instance.tutorialData.maxPerfectRetries)
                {
                    Time.timeScale = 0;
                    ShowTutorialPopup("tutorial_perfect_start_try_again", "TutorialQuickRestartAction");
                }
                else
                {
                    this.control.CountdownFinished();
                }
            }
            else
            {
                this.control.CountdownFinished();
            }
        }
        else
        {
            this.control.CountdownFinished();
        }
    }

    /// <summary>
    /// Binds the car to the clock and the nitro clock. A car without nitro gets a disabled nitro
    /// button; otherwise the button starts in state 0.
    /// </summary>
    public void SetCar(Car car)
    {
        focusedCar = car;
        this.clock.SetCar(car);
        if (!car.HasNitro)
        {
            nitroButton.SetDisabled();
        }
        else
        {
            nitroButton.SetState(0);
        }
        nitroClock.SetCar(car);
    }

    public void SetProgresses(float playerProgress, float opponentProgress)
    {
        this.playerProgressBar.Set(playerProgress);
        this.opponentProgressBar.Set(opponentProgress);
    }

    public void SetTime(int time)
    {
        this.timeDisplay.text = time.FormatTimeMillis(true);
    }

    /// <summary>
    /// Builds a new tween only when none exists or the old one is no longer active. It moves the
    /// overlay alpha from 1 to 0 over 1 second with ease-in, runs on unscaled time so it plays
    /// while Time.timeScale is 0, and hides the overlay when done.
    /// </summary>
    private void CreateFlashTween()
    {
        if (this.flashTween == null || !this.flashTween.IsActive())
        {
            this.flashTween = DOTween.To(progress => this.overlayMat.SetAlpha(progress), 1f, 0f, 1f)
                .SetEase(Ease.InQuad)
                .OnComplete(this.HideFlashOverlay)
                .SetUpdate(true);

            this.flashTween.SetAutoKill(false);
            this.flashTween.Pause();
        }
    }

    private void HideFlashOverlay()
    {
        if (this.overlay) { this.overlay.SetActive(false); }
    }

    public void Flash(float time)
    {
        this.CreateFlashTween();
        this.overlay.SetActive(true);
        this.overlayMat.SetAlpha(1f);
        // Replaces the start value and duration, so Flash(0.5f) goes from opaque to clear in half
        // a second.
        this.flashTween.ChangeStartValue(1f, time);
        this.flashTween.Restart();
    }

    /// <summary>
    /// Fades the overlay from clear to opaque over the given seconds on unscaled time, unless
    /// SuppressFade was called.
    /// </summary>
    public void FadeOut(float time)
    {
        if (!this.suppressFade)
        {
            this.overlay.SetActive(true);
            this.overlayMat.SetAlpha(0f);
            DOTween.To(progress => this.overlayMat.SetAlpha(progress), 0f, 1f, time).SetEase(Ease.InQuad).SetUpdate(true);
        }
    }

    public void SuppressFade()
    {
        this.suppressFade = true;
        this.overlay.SetActive(false);
    }

    /// <summary>
    /// Called on the first throttle press. In the solo tutorial only revving begins here, and the
    /// countdown waits until Update sees a perfect rev.
    /// </summary>
    private void ManualStartCountdown()
    {
        CancelInvoke("ManualStartCountdown");
        this.startedRevving = true;
        control.StartRevving();
        if (!this.tutorialActive || this.tutorialStep != TutorialStep.SoloRace)
            StartCountdown();
    }

    private void Update()
    {
        DebugForwardKeyboardPresses();
        if (focusedCar)
        {
            // Only the first press starts revving, because startedRevving stays true afterwards.
            if (!this.startedRevving && this.throttle.isPressed)
            {
                ManualStartCountdown();
            }
            focusedCar.SetThrottle(this.throttle.isPressed);
            // In top gear the button shows the very-early look whatever the timing.
            if (focusedCar.GearNum == focusedCar.MaxGear)
            {
                gearUp.SetShift(Car.ShiftType.VeryEarly);
            }
            else
            {
                gearUp.SetShift(focusedCar.CurrentPotentialShiftType);
            }
            for (int i = 0; i < this.townReflectionMats.Length; ++i)
            {
                this.townReflectionMats[i].SetFloat("_Speed", focusedCar.Speed * this.townReflectionSpeedFactor);
                this.townReflectionMats[i].SetAlpha(Mathf.InverseLerp(0f, this.townReflectionMaxAlphaSpeed, focusedCar.Speed) * this.townReflectionMaxAlpha);
            }
            
            #region TUTORIAL

            if (this.tutorialActive)
            {
                if (this.tutorialStep == TutorialStep.SoloRace)
                {
                    // A perfect rev starts the countdown and hides the rev hint. Later perfect
                    // frames are stopped by StartCountdown's own guard.
                    if (control.state == RaceControl.State.Revving && focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect)
                    {
                        StartCountdown();
                        this.tutorialElements.rev.SetActive(false);
                    }
                    // Freezes at the first perfect moment in first gear and shows the shift hint.
                    // GearUpAction resumes time.
                    if (control.state == RaceControl.State.Started && focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect && focusedCar.GearNum == 1)
                    {
                        this.clock.ForceRefreshArrow(); // so the arrow is in sync with current shift
                        Time.timeScale = 0;
                        this.tutorialElements.shift.SetActive(true);
                    }
                }
                else if (this.tutorialStep == TutorialStep.InitialOpponentRace)
                {
                    if (control.state == RaceControl.State.Started)
                    {
                        this.tutorialElements.perfectEssential.SetActive(false);
                    }
                    // Entering Late in any gear but 0 schedules the reminder 1 second later.
                    // Leaving Late, or finishing, cancels and hides it. Comparing with
                    // lastShiftType makes each branch act only on the frame where the change
                    // happens.
                    if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Late && lastShiftType != Car.ShiftType.Late && focusedCar.GearNum != 0)
                    {
                        this.Reinvoke(TutorialLateNoticeShow, 1f); // wait for gear to shift up
                    }
                    else if ((focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && lastShiftType == Car.ShiftType.Late) || control.state == RaceControl.State.Finished)
                    {
                        this.CancelInvoke(TutorialLateNoticeShow);
                        TutorialLateNoticeHide();
                    }
                }
            }

            #endregion

            // Gear changes are found by comparing with the gear saved last frame.
            if (focusedCar.GearNum != lastGear)
                clock.GearShifted();
        }

        // From here on the code runs even without a focused car.
        SetTime(control.GetPlayerRaceTime());
        // Progress is clamped to 0–1 before it reaches the bars; for example, 1.03 past the line
        // shows as 1. control.opponent is read without a null check.
        var playerProgress = Mathf.Clamp01(control.player.progress);
        var opponentProgress = Mathf.Clamp01(control.opponent.progress);
        SetProgresses(playerProgress, opponentProgress);

        if (focusedCar)
        {
            this.lastShiftType = focusedCar.CurrentPotentialShiftType;
            this.lastGear = focusedCar.GearNum;
        }
    }

    /// <summary>
    /// Records finish events in the same way StartCountdown records starts. The street, ranking and
    /// boss groups also send their pending event here, while the first two tutorial groups only add
    /// theirs.
    /// </summary>
    public void SetForFinished(bool playerWon)
    {
        if (isFirstSession && tutorialActive)
        {
            switch (tutorialStep)
            {
                case TutorialStep.SoloRace:
                    Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object>() {{"tut_race1_finish", 1}});
                    break;
                case TutorialStep.InitialOpponentRace:
                case TutorialStep.InitialOpponentRaceLost:
                    Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object>() {{"tut_race2_finish", 1}});
                    break;
                case TutorialStep.ZoneRace:
                case TutorialStep.ZoneRaceExplained:
                    if (this.raceVariant == RaceVariant.Zone)
                    {
                        Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object>() {{"street_finish", 1}});
                        Analytics.ReportPendingEvent("1st_session_street");
                    }

                    break;
                case TutorialStep.InfluenceRace:
                case TutorialStep.InfluenceRaceExplained:
                    if (this.raceVariant == RaceVariant.Influence)
                    {
                        Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object>() {{"ranking_finish", 1}});
                        Analytics.ReportPendingEvent("1st_session_ranking");
                    }

                    break;
                case TutorialStep.BossRace:
                case TutorialStep.BossRaceExplained:
                    if (this.raceVariant == RaceVariant.Boss)
                    {
                        Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object>() {{"boss_finish", 1}});
                        Analytics.ReportPendingEvent("1st_session_boss");
                    }

                    break;
            }
        }
        if(control.isPaused) ResumeAction(); // if the race ended while user was in Pause, unpause!
    }

    /// <summary>
    /// Starts the car's nitro and schedules NitroEnded after the car's NitroCurrentTime, read just
    /// after StartNitro. The button shows state 1 and locks so it can't be pressed again while
    /// nitro runs.
    /// </summary>
    private void StartNitro()
    {
        this.focusedCar.StartNitro();

        this.Invoke(this.NitroEnded, this.focusedCar.NitroCurrentTime);

        this.nitroButton.SetState(1);
        this.nitroButton.pressable = false;
        this.nitroClock.NitroStarted();
    }

    /// <summary>
    /// Leaves the nitro button disabled once the nitro has run out.
    /// </summary>
    private void NitroEnded()
    {
        this.nitroButton.SetDisabled();
        this.nitroClock.NitroStopped();
    }

    private void LoadMenu()
    {
        this.control.LoadMenu();
    }

    public void SetSkipColliderActive(bool active)
    {
        this.skipIntroCollider.SetActive(active);
    }

    public void SetInputActive(bool active)
    {
        this.input.Toggle(active);
    }

    /// <summary>
    /// Priority order: an open tutorial popup triggers a full restart, then a loaded race loader is
    /// hidden, and otherwise pause is toggled, but only while input is active.
    /// </summary>
    public void EscapeButtonAction()
    {
        if (this.tutorialElements.tutorialRestartPopup.activeInHierarchy)
        {
            TutorialRestartAction();
        }
        else if (RaceLoader.instance != null && RaceLoader.instance.isLoaded) { RaceLoader.instance.Hide(); }
        else if (this.input.IsActive())
        {
            if (this.control.isPaused)
            {
                ResumeAction();
            }
            else
            {
                PauseAction();
            }
        }
    }

    public void Restart()
    {
        this.control.RestartRace();
    }

    public void QuitToShop()
    {
        this.control.QuitToShop();
    }


    /// <summary>
    /// The flash tween has auto-kill off, so it is killed here explicitly.
    /// </summary>
    private void OnDestroy()
    {
        EscapeButtonHandler.Deregister(this);
        this.flashTween.Kill();
        // A race left at the nitro prompt must not block the next race's shifts.
        tutorialNitroShiftBlock = false;
    }

    #region Prototyping Stuff

    private void DebugForwardKeyboardPresses()
    {
    }

    #endregion

    #region UI Action containers

    private void SkipIntroAction()
    {
        this.control.SkipIntroCameras();
    }

    /// <summary>
    /// Handler for the shift button.
    /// </summary>
    private void GearUpAction()
    {
        #region TUTORIAL
        
        if (tutorialNitroShiftBlock)
        {
            return;
        }
        #endregion

        // Tutorial feedback runs only when ShiftUp reports a shift. The shift type is read after
        // ShiftUp returns.
        bool shifted = focusedCar.ShiftUp();
        if (shifted)
        {
            this.clock.UseArrowSpeed();

            #region TUTORIAL

            if (this.tutorialActive)
            {
                if (this.tutorialStep == TutorialStep.SoloRace)
                {
                    // Resumes the time frozen by Update's shift hint. Anything other than Late or
                    // Perfect counts as early, and the early notice follows 0.2 seconds later.
                    Time.timeScale = 1;
                    this.tutorialElements.shift.SetActive(false);
                    if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
                    {
                        this.Reinvoke(TutorialEarlyNoticeShow, .2f); // wait for gear to shift up
                    }
                }
                else if (this.tutorialStep == TutorialStep.InitialOpponentRace)
                {
                    // From second gear on, an early shift gets the notice. Reaching third gear
                    // with nitro unused and time left freezes play for the nitro prompt.
                    if (focusedCar.GearNum > 1 && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late && focusedCar.CurrentPotentialShiftType != Car.ShiftType.Perfect)
                    {
                        this.Reinvoke(TutorialEarlyNoticeShow, .2f); // wait for gear to shift up
                    }

                    if (this.focusedCar.GearNum == 3 && !focusedCar.NitroOn && this.focusedCar.NitroCurrentTime > 0)
                    {
                        TutorialNitroPromptShow();
                    }
                }
                else
                {
                    // Later steps show short too-fast or too-late labels at the perfect point
                    // without freezing; a perfect shift clears both.
                    if (focusedCar.CurrentPotentialShiftType == Car.ShiftType.Perfect)
                    {
                        this.tutorialElements.shortTooFast.SetActive(false);
                        this.tutorialElements.shortTooLate.SetActive(false);
                    }
                    else if (focusedCar.CurrentPotentialShiftType != Car.ShiftType.Late)
                    {
                        this.tutorialElements.shortTooFast.SetActive(true);
                        this.tutorialElements.shortTooFast.transform.SetPositionXY(this.clock.perfectPoint.position);
                        this.tutorialElements.shortTooLate.SetActive(false);
                    }
                    else
                    {
                        this.tutorialElements.shortTooFast.SetActive(false);
                        this.tutorialElements.shortTooLate.SetActive(true);
                        this.tutorialElements.shortTooLate.transform.SetPositionXY(this.clock.perfectPoint.position);
                    }
                }

                // First-shift events fire when the gear is 2 after shifting. The
                // InitialOpponentRace steps have no case.
                if (isFirstSession && focusedCar.GearNum == 2)
                {
                    switch (this.tutorialStep)
                    {
                        case TutorialStep.SoloRace:
                            Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object>() {{"tut_race1_1st_shift", 1}});
                            break;
                        case TutorialStep.ZoneRace:
                        case TutorialStep.ZoneRaceExplained:
                            if (this.raceVariant == RaceVariant.Zone)
                            {
                                Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object>() {{"street_1st_shift", 1}});
                            }

                            break;
                        case TutorialStep.InfluenceRace:
                        case TutorialStep.InfluenceRaceExplained:
                            if (this.raceVariant == RaceVariant.Influence)
                            {
                                Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object>() {{"ranking_1st_shift", 1}});
                            }

                            break;
                        case TutorialStep.BossRace:
                        case TutorialStep.BossRaceExplained:
                            if (this.raceVariant == RaceVariant.Boss)
                            {
                                Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object>() {{"boss_1st_shift", 1}});
                            }

                            break;
                    }
                }
            }

            #endregion
        }
    }

    #endregion

    #region TUTORIAL

    /// <summary>
    /// Freezes time and opens the restart popup. The button names its handler by string, here
    /// TutorialRestartAction. Unlike the other two overloads, this one doesn't refresh text or turn
    /// input on.
    /// </summary>
    public void ShowTutorialPopup()
    {
        Time.timeScale = 0;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
    }
    /// <summary>
    /// Like the overload with no arguments, but it sets the popup text and turns input on so the
    /// popup can be tapped.
    /// </summary>
    public void ShowTutorialPopup(string textId)
    {

        Time.timeScale = 0;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupText.RefreshWithId(textId);
        tutorialElements.tutorialPopupButton.methodToCall = "TutorialRestartAction";
        SetInputActive(true);
    }
    /// <summary>
    /// Lets the caller choose the handler. CountdownFinished uses this to offer
    /// TutorialQuickRestartAction.
    /// </summary>
    public void ShowTutorialPopup(string textId, string action)
    {

        Time.timeScale = 0;
        tutorialElements.tutorialRestartPopup.SetActive(true);
        tutorialElements.tutorialPopupText.RefreshWithId(textId);
        tutorialElements.tutorialPopupButton.methodToCall = action;
        SetInputActive(true);
    }

    /// <summary>
    /// Freezes time on each early shift. For the first two, the solo step shows a tap notice and
    /// other steps show a notice that hides itself after changedTooFastDuration. Shifting and pause
    /// stay locked meanwhile. The third and later early shifts bring up the restart popup instead.
    /// </summary>
    private void TutorialEarlyNoticeShow()
    {
        ++tutorialFails;
        Time.timeScale = 0;
        if (tutorialFails < 3)
        {
            clock.TutorialShiftedTooFast();
            if (TutorialManager.Instance.Step == TutorialStep.SoloRace)
            {
                tutorialElements.tooFastTap.SetActive(true);
                tutorialElements.tooFastTap.transform.SetPositionXY(clock.perfectPoint.position);
            }
            else
            {
                tutorialElements.tooFast.SetActive(true);
                this.tutorialElements.tooFast.transform.SetPositionXY(this.clock.perfectPoint.position);
                // Runs on unscaled time, because Time.timeScale is 0 here.
                DOTween.Sequence().AppendInterval(GameData.instance.tutorialData.changedTooFastDuration).OnComplete(TutorialEarlyNoticeHide).SetUpdate(true);
            }

            this.gearUp.pressable = false;
            this.pauseButton.SetActive(false);
        }
        else
        {
            ShowTutorialPopup("tutorial_too_fast_popup");
        }
    }

    /// <summary>
    /// Undoes everything TutorialEarlyNoticeShow set: time, both notices, the shift lock and the
    /// pause button.
    /// </summary>
    private void TutorialEarlyNoticeHide()
    {
        Time.timeScale = 1;
        clock.TutorialNoticeEnded();
        this.tutorialElements.tooFast.SetActive(false);
        this.tutorialElements.tooFastTap.SetActive(false);
        gearUp.pressable = true;
        this.pauseButton.SetActive(true);
    }

    private void TutorialLateNoticeShow()
    {
        this.tutorialElements.gearShiftReminder.SetActive(true);
    }

    private void TutorialLateNoticeHide()
    {
        this.tutorialElements.gearShiftReminder.SetActive(false);
    }

    /// <summary>
    /// Freezes play and blocks shifting until NitroAction clears both.
    /// </summary>
    private void TutorialNitroPromptShow()
    {
        Time.timeScale = 0;
        this.tutorialElements.nitro.SetActive(true);
        tutorialNitroShiftBlock = true;
    }

    /// <summary>
    /// Full restart: input off, race marked for restart, map reloaded, then time resumed.
    /// </summary>
    private void TutorialRestartAction()
    {
        SetInputActive(false);
        Race.SetRestart();
        RaceLoader.LoadMap();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Restarts the countdown and forces the state back to Revving without reloading, then closes
    /// the popup and resumes time.
    /// </summary>
    private void TutorialQuickRestartAction()
    {
        StartCountdown();
        control.state = RaceControl.State.Revving;
        tutorialElements.tutorialRestartPopup.SetActive(false);
        Time.timeScale = 1;
    }

    #endregion
    
    #region Button Actions

    private void NitroAction()
    {
        StartNitro();

        #region TUTORIAL

        // Checked against the live tutorial step, whatever tutorialActive says. Clears the freeze
        // and shift block set by TutorialNitroPromptShow.
        if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace)
        {
            TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.NitroUsed);
            Time.timeScale = 1;
            this.tutorialElements.nitro.SetActive(false);
            tutorialNitroShiftBlock = false;
        }

        #endregion

    }

    /// <summary>
    /// Pauses only if RaceControl allows it. Otherwise, in a multiplayer race, a no-pause notice
    /// shows for 3 seconds, and showingNoPause stops it overlapping itself.
    /// </summary>
    private void PauseAction()
    {
        bool pauseSuccessful = this.control.CanPause();
        if(pauseSuccessful)
        {
          this.control.Pause();
          this.pauseWindow.SetActive(true);
        }
        else if(MultiplayerController.IsInMultiplayerRace && !showingNoPause)
        {
          showingNoPause = true;
          noPause.SetActive(true);
          Invoke("HideNoPause", 3f);
        }
    }

    /// <summary>
    /// Unity calls this both when the app is paused and when it resumes. In both cases it tries to
    /// pause the race, but only while the pause button object exists.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
      if(pauseButton) PauseAction();
    }

    void HideNoPause()
    {
      noPause.SetActive(false);
      showingNoPause = false;
    }

    /// <summary>
    /// Unpauses only if the pause window agrees to close.
    /// </summary>
    public void ResumeAction()
    {
        if (this.pauseWindow.TryClose())
        {
            this.control.Unpause();
        }
    }

    public void QuitAction()
    {
        this.control.QuitToMain();
    }

    #endregion

    #region Multiplayer

    void InitMultiplayer()
    {
      playerBox.source = MultiplayerController.instance.currentPlayerAsOpp;
      opponentBox.source = MultiplayerController.instance.currentOpponent;
      multiplayerBars.SetActive(true);
    }

    #endregion
}
