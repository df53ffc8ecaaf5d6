/*
 * Drives a map marker for a side-quest level that needs a star total. It shows the requirement
 * label and switches between enabled and disabled visuals. While the dot is unlocked and its
 * character preset is still locked, it loops an animation that pops a speech bubble and rattles
 * the cage. In the editor it also draws gizmo lines to the preceding level's dot. Setters refresh
 * in the editor, Start refreshes in play, and Update steps the fiber.
 */
using static Instantiator;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class MapLevelDotSideQuest : MapLevelDot
{
    public UISprite star;
    public UILabel label;
    public GameObject enabledRoot;
    public GameObject disabledRoot;
    public GameObject speechBubble;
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
        set
        {
            // Refreshes only outside play mode, so inspector edits show at once; at runtime Start
            // does the first refresh.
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
    /// ExecuteInEditMode also runs Start in the editor, so only play mode continues past here.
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
        // The label is set before the Director check, so it still shows in the editor.
        this.label.text = this.starsRequired.ToString();
        if (Director.Instance == null)
        {
            return;
        }
        var isUnlocked = this.GetIsUnlocked();
        this.enabledRoot.SetActiveRecursively(isUnlocked);
        // The bubble starts hidden; each animation cycle shows it and hides it again.
        this.speechBubble.SetActiveRecursively(false);
        this.disabledRoot.SetActiveRecursively(!isUnlocked);

        // Ends any running fiber before a new one can start, so refreshes don't stack animations.
        Fibers.Fiber.TerminateIfAble(this.animFiber);
        // Animates only while unlocked and while the OutfitDatabase reports the preset in
        // CharacterIdToUnlock as still locked.
        if (isUnlocked && !Director.OutfitDatabase.IsPresetUnlockedByID(this.CharacterIdToUnlock))
        {
            this.animFiber = new Fibers.Fiber(this.AnimateAttraction(), Fibers.FiberBucket.Manual);
        }
    }

    /// <summary>
    /// Scans the sibling instantiators under this instantiator's parent and draws a line to each
    /// other dot whose LevelId matches the predecessor id.
    /// </summary>
    public override void HandleDrawGizmo()
    {
        base.HandleDrawGizmo();
        Gizmos.color = Color.white;
        if (this.Instantiator != null)
        {
            foreach (Transform t in this.Instantiator.transform.parent)
            {
                // The predecessor is LevelId − 1, divided by 1000 when it is a multiple of 1000:
                // 57 gives 56, and 3001 gives 3000, then 3.
                var id = this.LevelId - 1;
                if (id % 1000 == 0)
                {
                    id /= 1000;
                }

                var instantiator = t.GetComponentInChildren<Instantiator>();
                if (instantiator != null && instantiator.GetInstance<MapLevelDot>() != null)
                {
                    var dot = instantiator.GetInstance<MapLevelDot>();
                    // Skips this dot so that it never links to itself.
                    if (dot != this && dot.LevelId == id)
                    {
                        Gizmos.DrawLine(instantiator.transform.position, this.Instantiator.transform.position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clamped at zero: needing 30 with 12 earned gives 18.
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
    /// resets the rotation.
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
    /// Each cycle shows the bubble and grows it from zero on speechScaleCurve while the cage
    /// rattles. It holds 1.5 s, shrinks back to zero without a curve, hides, waits 1.5 s and
    /// repeats until terminated.
    /// </summary>
    IEnumerator AnimateAttraction()
    {
        while (true)
        {
            this.speechBubble.SetActiveRecursively(true);
            yield return FiberHelper.Compound(
                FiberAnimations.ScaleTransform(this.speechBubble.transform, Vector3.zero, Vector3.one, this.speechScaleCurve),
                RattleCage());
            yield return FiberHelper.Wait(1.5f);
            yield return FiberAnimations.ScaleTransform(this.speechBubble.transform, Vector3.one, Vector3.zero, null, 0.1f);
            this.speechBubble.SetActiveRecursively(false);
            yield return FiberHelper.Wait(1.5f);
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
