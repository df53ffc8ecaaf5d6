/*
 * Drives a map marker for a gate level that needs a star total. It fills the labels, chooses the
 * completed, enabled or disabled visuals, and shows the stars earned on this level. While the gate
 * is unlocked but not complete, it loops a cage-rattle animation. Setters refresh in the editor,
 * Start refreshes in play, and Update steps the fiber.
 */
using static Instantiator;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class MapLevelDotRescueGate : MapLevelDot
{
    public GameObject starsRoot;
    public UISprite[] stars;
    public UILabel label;
    public UILabel levelLabel;
    public GameObject enabledRoot;
    public GameObject disabledRoot;
    public GameObject completedRoot;
    public GameObject starRequirementRoot;
    public AnimationCurve speechScaleCurve;
    public AnimationCurve rattleCurve;

    private int starsRequired;
    private int diamondsRequired;
    private string characterIdToUnlock;
    private Fibers.Fiber animFiber;

    [SerializeProperty]
    public int StarsRequired
    {
        get { return this.starsRequired; }
        // Refreshes only outside play mode, so inspector edits show at once; at runtime Start does
        // the first refresh.
        set
        {
            this.starsRequired = value;
            if (!Application.isPlaying)
            {
                this.UpdateUI();
            }
        }
    }

    [SerializeProperty]
    public int DiamondsRequired
    {
        get { return this.diamondsRequired; }
        set
        {
            this.diamondsRequired = value;
            if (!Application.isPlaying)
            {
                this.UpdateUI();
            }
        }
    }

    [SerializeProperty]
    public string CharacterIdToUnlock
    {
        get { return this.characterIdToUnlock; }
        set { this.characterIdToUnlock = value; }
    }

    /// <summary>
    /// ExecuteInEditMode also runs Start in the editor, where the setters already refresh, so only
    /// play mode goes on.
    /// </summary>
    public void Start()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        this.UpdateUI();
    }

    public override void UpdateUI()
    {
        // Labels are set before the Director check, so they still show in the editor when no
        // Director exists.
        this.levelLabel.text = this.LevelId.ToString();
        this.label.text = this.starsRequired.ToString();

        if (Director.Instance == null)
        {
            return;
        }

        bool isComplete = this.GetIsComplete();
        var isUnlocked = this.GetIsUnlocked();
        var starsMissing = this.GetMissingStars() > 0;

        // Exactly one state root is active: completed, enabled (unlocked, not complete) or
        // disabled.
        this.completedRoot.SetActive(isUnlocked && isComplete);
        this.enabledRoot.SetActive(isUnlocked && !isComplete);
        this.disabledRoot.SetActive(!isUnlocked);

        this.starsRoot.SetActive(isUnlocked && !starsMissing);
        this.starRequirementRoot.SetActive(isUnlocked && starsMissing && !isComplete);

        // The previous fiber is ended first, so repeated refreshes don't stack animations.
        Fibers.Fiber.TerminateIfAble(this.animFiber);
        if (isUnlocked && !isComplete)
        {
            this.animFiber = new Fibers.Fiber(this.AnimateAttraction(), Fibers.FiberBucket.Manual);
        }

        MapLevel mapLevel = this.GetMapLevel();
        if (mapLevel == null)
        {
            return;
        }

        MapLevel.PersistableState state = Director.MapLevelDatabase.GetMapLevelState(mapLevel);
        // Stars count only once the mission is complete; numStars 2 with three sprites shows the
        // first two.
        int numStars = state.missionComplete ? mapLevel.GetStarsFromScore(state.bestScore) : 0;

        for (var i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].gameObject.SetActive(numStars > i);
        }
    }

    /// <summary>
    /// Clamped at zero: needing 30 with 12 earned gives 18, and with 42 earned gives 0.
    /// </summary>
    public int GetMissingStars()
    {
        return Mathf.Max(this.starsRequired - Director.MapLevelDatabase.GetTotalStars(), 0);
    }

    /// <summary>
    /// False when locked; otherwise true once total stars reach the requirement.
    /// </summary>
    public bool IsPlayable()
    {
        var isUnlocked = this.GetIsUnlocked();
        if (!isUnlocked)
        {
            return isUnlocked;
        }

        return Director.MapLevelDatabase.GetTotalStars() >= this.starsRequired;
    }

    /// <summary>
    /// Wobbles enabledRoot for one second by sin(60·t)·10 degrees, scaled by rattleCurve, then
    /// resets rotation so no tilt remains.
    /// </summary>
    IEnumerator RattleCage()
    {
        var animTime = 1f;
        var timer = 0f;

        while (timer < animTime)
        {
            float damp = this.rattleCurve.Evaluate(timer / animTime);
            var rotZ = Mathf.Sin(timer * 60f) * 10f * damp;
            this.enabledRoot.transform.localRotation = Quaternion.Euler(0, 0, rotZ);

            timer += Time.deltaTime;
            yield return null;
        }

        this.enabledRoot.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Loops until UpdateUI terminates the fiber.
    /// </summary>
    IEnumerator AnimateAttraction()
    {
        while (true)
        {
            yield return RattleCage();
            yield return FiberHelper.Wait(3.0f);
        }
    }

    /// <summary>
    /// The fiber lives in the Manual bucket, so it advances only through this per-frame Step.
    /// </summary>
    void Update()
    {
        if (this.animFiber != null)
        {
            this.animFiber.Step();
        }
    }
}
