using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cube of the board (the component of the DefaultCube prefab). Cubes are reused in place
/// when their group clears: they get a new colour and scale in again.
/// </summary>
public class Cube : MonoBehaviour
{
    public event Action<Cube, Colour> colorChangedEvent;
    public event Action<CubeGroup> GroupChangedEvent;
    public event Action<Cube> CubeWillClear;

    /// <summary>
    /// How much bigger a cube looks while a finger holds it.
    /// </summary>
    public float heldScale = 1.15f;

    [SerializeField]
    private Colour _colour = Colour.GREY;

    public int row { get; set; }
    public int column { get; set; }
    public bool disabled { get; set; }
    public Colour colour { get { return _colour; } }
    public Colour previousColour { get; private set; }

    public Doodad doodad;

    public Vector3 baseScale;
    public Vector3 originalScale;

    /// <summary>
    /// Where the cube rests in its cell. It holds still while the cube is being dragged, so a drag
    /// moves each cube from where it lay when the drag began.
    /// </summary>
    public Vector3 lastRestPosition;

    private CubeGroup group;
    private CubeGroup visualGroup;
    private CubeGroup soloGroup;
    private Coroutine scaling;

    private List<Quip> quips = new List<Quip>();

    public CubeContainer cubeContainer { get { return CubeContainer.activeInstance; } }

    /// <summary>
    /// The group the cube is in; a group of this cube alone when it is in none.
    /// </summary>
    public CubeGroup Group
    {
        get {
            if (group != null) {
                return group;
            }
            if (soloGroup == null) {
                soloGroup = new CubeGroup(this);
            }
            return soloGroup;
        }
    }

    public int GroupSize { get { return group == null ? 1 : group.Size; } }

    public bool IsScalingUp { get; private set; }

    void Awake()
    {
        baseScale = transform.localScale;
        originalScale = baseScale;
    }

    void LateUpdate()
    {
        // A cube that is not being dragged rests in its cell.
        CubeContainer cc = cubeContainer;
        if (cc != null && cc.movingCubes != null && !cc.movingCubes.Contains(this)) {
            lastRestPosition = cc.FindLocalPositionOfCubesFromIndex(column, row);
        }
    }

    public void SetColour(Colour newColour)
    {
        SilentSetColour(newColour);
        if (colorChangedEvent != null) {
            colorChangedEvent(this, newColour);
        }
    }

    /// <summary>
    /// Changes the colour without telling anyone, for trial changes that are undone.
    /// </summary>
    public void SilentSetColour(Colour newColour)
    {
        previousColour = _colour;
        _colour = newColour;
        renderer.material.color = Palette.GetColourForColour(newColour);
    }

    public ColRow GetRowCol()
    {
        return new ColRow(column, row);
    }

    /// <summary>
    /// The cubes beside this one (not wrapping round the board's edges).
    /// </summary>
    public List<Cube> GetAdjacentCubes()
    {
        return cubeContainer.GetAdjacentCubes(this);
    }

    /// <summary>
    /// The up to eight cubes around this one, corners included.
    /// </summary>
    public List<Cube> GetCubesSurrounding()
    {
        return cubeContainer.GetCubesSurrounding(this);
    }

    public void ChangeGroupMembership(CubeGroup newGroup)
    {
        bool changed = !Equals(newGroup, group);
        group = newGroup;
        visualGroup = newGroup;
        if (changed && GroupChangedEvent != null) {
            GroupChangedEvent(Group);
        }
    }

    /// <summary>
    /// Shows the group the cube would join while a line is dragged, without joining it.
    /// </summary>
    public void ChangeVisualGroupMembership(CubeGroup newGroup)
    {
        visualGroup = newGroup;
    }

    public void MoveToRow(int newRow, bool reposition = true)
    {
        row = newRow;
        if (reposition) {
            Reposition();
        }
    }

    public void MoveToColumn(int newColumn, bool reposition = true)
    {
        column = newColumn;
        if (reposition) {
            Reposition();
        }
    }

    /// <summary>
    /// Takes the cell from where the cube stands now and settles into it.
    /// </summary>
    public void ComeToRest()
    {
        ColRow cell = cubeContainer.FindTableIndexOfCubePosWrapped(transform.localPosition);
        column = cell.col;
        row = cell.row;
        Reposition();
    }

    private void Reposition()
    {
        lastRestPosition = cubeContainer.FindLocalPositionOfCubesFromIndex(column, row);
        transform.localPosition = lastRestPosition;
    }

    public void HeldUnderFinger()
    {
        transform.localScale = baseScale * heldScale;
    }

    public void ReleasedFromUnderFinger()
    {
        transform.localScale = baseScale;
    }

    public void NotifyCubeWillClear()
    {
        if (CubeWillClear != null) {
            CubeWillClear(this);
        }
    }

    /// <summary>
    /// The cube's group has cleared: it leaves its group and scales in again, keeping its colour.
    /// </summary>
    public void Cleared(float scaleUpTime, float delay)
    {
        RemoveAllQuips();
        ChangeGroupMembership(null);
        DoScaleUpAnimation(scaleUpTime, delay + cubeContainer.cubeScaleUpDelay);
    }

    public bool IsHidden { get { return !renderer.enabled; } }

    public void HideCube()
    {
        renderer.enabled = false;
    }

    public void ShowCube()
    {
        renderer.enabled = true;
    }

    public void DoScaleUpAnimation(float time, float delay)
    {
        StopScaling();
        IsScalingUp = true;
        scaling = StartCoroutine(ScaleTo(Vector3.zero, baseScale, time, delay));
    }

    public void DoScaleDownAnimation(float time, float delay)
    {
        StopScaling();
        scaling = StartCoroutine(ScaleTo(transform.localScale, Vector3.zero, time, delay));
    }

    public void StopScaling()
    {
        iTween.Stop(gameObject, "scale");
        if (scaling != null) {
            StopCoroutine(scaling);
            scaling = null;
        }
        if (IsScalingUp) {
            transform.localScale = baseScale;
            IsScalingUp = false;
        }
    }

    /// <summary>
    /// Marks the cube as scaled by someone else, so that coming to rest puts its scale back.
    /// </summary>
    public void StartScaling()
    {
        IsScalingUp = true;
    }

    /// <summary>
    /// Scales the cube to sizeFactor times its base scale with an iTween.
    /// </summary>
    public void ScaleToSize(bool grow, float sizeFactor, iTween.EaseType ease, float time, float delay, bool ignoreTimeScale = false)
    {
        StopScaling();
        IsScalingUp = grow;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", baseScale * sizeFactor, "time", time, "delay", delay,
            "easetype", ease, "ignoretimescale", ignoreTimeScale));
    }

    public void ResetScale()
    {
        StopScaling();
        transform.localScale = baseScale;
    }

    private IEnumerator ScaleTo(Vector3 from, Vector3 to, float time, float delay)
    {
        transform.localScale = from;
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        for (float t = 0; t < time; t += Time.deltaTime) {
            transform.localScale = Vector3.Lerp(from, to, t / time);
            yield return null;
        }
        transform.localScale = to;
        IsScalingUp = false;
        scaling = null;
    }

    public static event Action<Quip> newQuipAttached;

    public Quip.QuipType previouslyActivatedQuipType { get; set; }

    public bool HasQuips { get { return quips.Count > 0; } }

    /// <summary>
    /// A tap fires the cube's quips, unless one is already going off. The paint bucket is fired by
    /// a drag, never by a tap.
    /// </summary>
    public bool CanActivateQuip
    {
        get { return HasQuips && !QuipsAreActive && quips.Exists(q => q.Type != Quip.QuipType.PAINTER_BUCKET); }
    }

    public bool QuipsAreActive { get { return quips.Exists(q => q.IsActivating); } }

    public void ActivateQuip(CubeInteraction interaction)
    {
        foreach (Quip quip in quips.ToArray()) {
            if (quip.Type != Quip.QuipType.PAINTER_BUCKET) {
                quip.Activate(interaction);
            }
        }
    }

    public Quip GetQuipType(Quip.QuipType type)
    {
        return quips.Find(q => q.Type == type);
    }

    /// <summary>
    /// Puts a new quip of the type on the cube, made from the board's prefab for it.
    /// </summary>
    public void AttachQuip(Quip.QuipType type)
    {
        Quip quip = Instantiate(cubeContainer.quipSettings.PrefabFor(type)) as Quip;
        quip.AssignCube(this);
        quips.Add(quip);
        if (newQuipAttached != null) {
            newQuipAttached(quip);
        }
    }

    public void RemoveQuip(Quip quip)
    {
        quips.Remove(quip);
        Destroy(quip.gameObject);
    }

    private void RemoveAllQuips()
    {
        foreach (Quip quip in quips.ToArray()) {
            // A quip going off finishes first; it leaves the cube by itself at its end.
            if (!quip.IsActivating) {
                RemoveQuip(quip);
            }
        }
    }

    /// <summary>
    /// Which of the eight cells around the cube hold a cube of its colour.
    /// </summary>
    public Groupage Groupage
    {
        get { return GroupageUtils.GetGroupage(this, GetCubesSurrounding().Where(c => c.colour == colour)); }
    }

    /// <summary>
    /// "[column,row,COLOUR]", the form the toy box saves and reads back.
    /// </summary>
    public override string ToString()
    {
        return "[" + column + "," + row + "," + colour + "]";
    }
}
