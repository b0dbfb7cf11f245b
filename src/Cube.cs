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

    public CubeGroup VisualGroup { get { return visualGroup; } }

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
        if (scaling != null) {
            StopCoroutine(scaling);
            scaling = null;
        }
        if (IsScalingUp) {
            transform.localScale = baseScale;
            IsScalingUp = false;
        }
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

    public bool HasQuips { get { return quips.Count > 0; } }

    public bool CanActivateQuip { get { return HasQuips; } }

    public bool QuipsAreActive { get { return quips.Exists(q => q.isActivating); } }

    public void ActivateQuip(CubeInteraction interaction)
    {
        foreach (Quip quip in quips.ToArray()) {
            quip.Activate(interaction);
        }
    }

    public override string ToString()
    {
        return "Cube(" + column + "," + row + "," + colour + ")";
    }
}
