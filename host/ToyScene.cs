using System.Collections.Generic;
using System.Linq;
using Doodads;
using LORROTECUtil;
using UnityEngine;
using VoxelUtilities;

namespace Host
{
    /// <summary>
    /// The Main scene's objects for the doodads and toys, with their inspector values: the doodad
    /// selector on the board with a doodad group per colour (the rules the editor tool made,
    /// built here), the recent-toys strip, the praise for a whole colour, a toy box per colour
    /// under "ToyBoxManager" and the round's shelf of toys.
    /// </summary>
    public static class ToyScene
    {
        public const string ToysLayer = "MadeToys";

        /// <summary>
        /// The board's doodad selector, with a rule set per colour, made before the board wakes.
        /// </summary>
        public static DoodadSelector DoodadSelector(CubeContainer container)
        {
            // Toys copy the mesh of their cubes.
            container.DefaultCube.AddComponent<MeshFilter>().sharedMesh = CubeMesh();

            GameObject doodads = MainScene.Inactive("Doodads");
            DoodadGroupSelector selector = doodads.AddComponent<DoodadGroupSelector>();
            Doodad head = Head(), knob = Knob(), bow = Bow();
            selector.Red = Group(head, knob, bow);
            selector.Orange = Group(head, knob, bow);
            selector.Yellow = Group(head, knob, bow);
            selector.Blue = Group(head, knob, bow);
            selector.Green = Group(head, knob, bow);
            selector.Purple = Group(head, knob, bow);
            doodads.SetActive(true);
            return selector;
        }

        public static void Build(HostOptions options)
        {
            GameObject strip = MainScene.Inactive("RecentToys");
            strip.transform.localPosition = new Vector3(0, 0, 60);
            RecentToysCollection recent = strip.AddComponent<RecentToysCollection>();
            recent.madeToyShellPrefab = ToyShell();
            recent.madeToysLayer = ToysLayer;
            recent.appearPoint = ClearFeedback.Child(strip, "ToyAppearPoint").transform;
            recent.appearPoint.localPosition = new Vector3(-40, 0, 0);
            recent.attachPoints = new Transform[5];
            for (int i = 0; i < recent.attachPoints.Length; i++) {
                recent.attachPoints[i] = ClearFeedback.Child(strip, "ToyAttachPoint" + i).transform;
                recent.attachPoints[i].localPosition = new Vector3(i * 15 - 30, 0, 0);
                recent.attachPoints[i].localScale = Vector3.one * 0.2f;
            }
            recent.stepTweenDuration = 0.3f;
            recent.stepTweenEase = GoEaseType.QuadOut;
            strip.SetActive(true);
            Shelf();

            GameObject praise = MainScene.Inactive("ToyCompleteFeedback");
            praise.tag = "CompleteToyFeedback";
            ToyCompleteFeedback feedback = praise.AddComponent<ToyCompleteFeedback>();
            feedback.feedbackLabel = ClearFeedback.Child(praise, "ToyFeedbackLabel").AddComponent<TextMesh>();
            feedback.labelOptions = new[] { "太棒了！", "好厉害！", "完美！" };
            feedback.doScale = true;
            feedback.doTranslate = true;
            feedback.doFade = true;
            feedback.targetScale = Vector3.one * 1.5f;
            feedback.translateDelta = new Vector3(0, 0, 10);
            feedback.offset = new Vector3(0, 10, 0);
            // The first whole colour of the tutorial gets its own words.
            ChangeToyCompleteFeedbackNextClear firstToy = praise.AddComponent<ChangeToyCompleteFeedbackNextClear>();
            firstToy.labelToForce = new[] { "你的第一个玩具！" };
            praise.SetActive(true);

            // The toy box screen (ToyBoxManager, with the menus) shows one of these at a time; each
            // box is active when the scene loads, so that it loads its saved toys.
            GameObject boxes = MainScene.Inactive("ToyBoxManager");
            boxes.transform.localPosition = new Vector3(0, 0, -1000);
            foreach (Colour colour in ColourUtils.Colours) {
                ToyBoxFor(boxes, colour, GameManager.activeInstance.cubeContainer.DefaultCube);
            }
            boxes.SetActive(true);
        }

        /// <summary>
        /// The round's toys, largest first, on a shelf below the board that comes up in the board's
        /// place once the round is over and goes back when Play is clicked. Its random turn of each
        /// toy draws on Random, so it is left out unless asked for, which keeps the seeded boards.
        /// </summary>
        static void Shelf()
        {
            GameObject shelf = MainScene.Inactive("MadeToys");
            shelf.transform.localPosition = new Vector3(0, 0, -200);
            MadeToysCollection made = shelf.AddComponent<MadeToysCollection>();
            made.madeToyShellPrefab = ToyShell();
            made.madeToysLayer = ToysLayer;
            made.defaultToyScale = 0.5f;
            made.startPositionOfList = new Vector3(-24, 0, 24);
            made.distanceBetweenToys = new Vector3(12, 0, -12);
            made.toysPerRow = 5;
            made.maxToys = 10;
            made.randomRangeToRotateY = new Vector2(-20, 20);
            made.inspectionDelta = new Vector3(0, 0, 200);
            made.labelToUpdateWithBiggestToyValue = ClearFeedback.Child(shelf, "BestToyValue").AddComponent<TextMesh>();
            made.labelToUpdateWithBiggestToySize = ClearFeedback.Child(shelf, "BestToySize").AddComponent<TextMesh>();
            made.appearNotify.eventName = NotifyMeOnSpecificEvent.EventName.ON_AFTER_GAME_KILL_CUBES;
            made.hideNotify.eventName = NotifyMeOnSpecificEvent.EventName.ON_PLAY_BUTTON_CLICKED;
            shelf.SetActive(true);
        }

        static void ToyBoxFor(GameObject boxes, Colour colour, GameObject defaultCube)
        {
            GameObject boxObject = ClearFeedback.Child(boxes, "ToyBox" + colour);
            ToyBox box = boxObject.AddComponent<ToyBox>();
            box.toyColour = colour;
            box.madeToysLayer = ToysLayer;
            box.DefaultCube = defaultCube;
            box.toyScale = Vector3.one * 0.5f;
            GameObject grid = ClearFeedback.Child(boxObject, "Grid");
            UIGrid containers = grid.AddComponent<UIGrid>();
            containers.cellWidth = 240;
            containers.cellHeight = 240;
            containers.maxPerLine = 2;
            box.grid = grid.transform;
            // Four toys a container: room for the 41 toys a box keeps.
            for (int i = 0; i < 11; i++) {
                GameObject containerObject = ClearFeedback.Child(grid, "ToyContainer" + i);
                ToyContainer toyContainer = containerObject.AddComponent<ToyContainer>();
                toyContainer.grid = ClearFeedback.Child(containerObject, "Toys").AddComponent<UIGrid>();
                toyContainer.grid.cellWidth = 100;
                toyContainer.grid.cellHeight = 100;
                toyContainer.grid.maxPerLine = 2;
            }
        }

        /// <summary>
        /// A colour's doodads, earlier entries first: a head on the top edge of a group of three or
        /// more; a knob on the end of a short group, pointing right, else up; a bow on a whole
        /// colour, on a cube open on some side.
        /// </summary>
        static DoodadGroup Group(Doodad head, Doodad knob, Doodad bow)
        {
            DoodadGroup group = ScriptableObject.CreateInstance<DoodadGroup>();
            group.doodads = new[] {
                Entry(head, Size(3), Side(Direction.TOP)),
                Entry(knob, MaxSize(4), Or(Knob(Direction.RIGHT), Knob(Direction.TOP))),
                Entry(bow, ScriptableObject.CreateInstance<WholeGroupRule>(), Not(Grouped(Groupage.Top | Groupage.Left | Groupage.Right | Groupage.Bottom)))
            };
            return group;
        }

        static DoodadGroup.DoodadParams Entry(Doodad template, params DoodadRule[] rules)
        {
            MultiRule multi = ScriptableObject.CreateInstance<MultiRule>();
            multi.doodadRules.AddRange(rules);
            return new DoodadGroup.DoodadParams { doodadTemplate = template, rules = multi };
        }

        public static SizeRule Size(int minimum)
        {
            SizeRule rule = ScriptableObject.CreateInstance<SizeRule>();
            rule.minimumSize = minimum;
            return rule;
        }

        public static MaxSizeRule MaxSize(int maximum)
        {
            MaxSizeRule rule = ScriptableObject.CreateInstance<MaxSizeRule>();
            rule.maximumSize = maximum;
            return rule;
        }

        public static SideRule Side(Direction side)
        {
            SideRule rule = ScriptableObject.CreateInstance<SideRule>();
            rule.side = side;
            return rule;
        }

        public static KnobRule Knob(Direction direction)
        {
            KnobRule rule = ScriptableObject.CreateInstance<KnobRule>();
            rule.knobDirection = direction;
            return rule;
        }

        public static GroupageRule Grouped(Groupage match)
        {
            GroupageRule rule = ScriptableObject.CreateInstance<GroupageRule>();
            rule.matchExactGroupage = match;
            return rule;
        }

        public static OrRule Or(DoodadRule a, DoodadRule b)
        {
            OrRule rule = ScriptableObject.CreateInstance<OrRule>();
            rule.ruleA = a;
            rule.ruleB = b;
            return rule;
        }

        public static NotRule Not(DoodadRule child)
        {
            NotRule rule = ScriptableObject.CreateInstance<NotRule>();
            rule.childRule = child;
            return rule;
        }

        /// <summary>
        /// A head on top of its cube: small until its group holds the whole colour, when it grows
        /// and smiles.
        /// </summary>
        static Doodad Head()
        {
            Doodad doodad = DoodadPrefab("Head", DoodadType.HEAD, true);
            doodad.gameObject.AddComponent<DoodadScaleCompleteGroup>();
            DoodadMeshSwapCompleteGroup swap = doodad.gameObject.AddComponent<DoodadMeshSwapCompleteGroup>();
            swap.meshFilter = doodad.GetComponent<MeshFilter>();
            swap.meshRenderer = doodad.GetComponent<MeshRenderer>();
            swap.incompleteMeshData = Look("HeadCalm");
            swap.completeMeshData = Look("HeadSmile");
            swap.meshFilter.sharedMesh = swap.incompleteMeshData.mesh;
            return doodad;
        }

        /// <summary>
        /// A knob that grows as its cube clears.
        /// </summary>
        static Doodad Knob()
        {
            Doodad doodad = DoodadPrefab("Knob", DoodadType.NONE, false);
            doodad.gameObject.AddComponent<DoodadScaleClearedGroup>();
            return doodad;
        }

        static Doodad Bow()
        {
            Doodad doodad = DoodadPrefab("Bow", DoodadType.NONE, true);
            doodad.gameObject.AddComponent<DoodadScaleClearedGroup>();
            return doodad;
        }

        static Doodad DoodadPrefab(string name, DoodadType type, bool scaleable)
        {
            GameObject prefab = EngineHost.NewPrefab(name);
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<MeshFilter>();
            prefab.transform.localPosition = new Vector3(0, 0.6f, 0);
            Doodad doodad = prefab.AddComponent<Doodad>();
            doodad.type = type;
            doodad.isScaleable = scaleable;
            return doodad;
        }

        static DoodadMeshSwapCompleteGroup.MeshData Look(string name)
        {
            return new DoodadMeshSwapCompleteGroup.MeshData { mesh = new Mesh { name = name }, materials = new Material[0] };
        }

        /// <summary>
        /// A toy's shell, with the label that shows the value of its clear.
        /// </summary>
        static GameObject ToyShell()
        {
            GameObject prefab = EngineHost.NewPrefab("MadeToy");
            prefab.AddComponent<MadeToy>();
            ClearFeedback.Child(prefab, "ToyValue").AddComponent<TextMesh>();
            return prefab;
        }

        /// <summary>
        /// A unit cube.
        /// </summary>
        static Mesh CubeMesh()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++) {
                corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            }
            return new Mesh {
                name = "Cube",
                vertices = corners,
                triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 }
            };
        }

        /// <summary>
        /// The lines `show` adds: the doodads on the board's cubes (column, row, name, scale and
        /// look), the recent toys (colour and size, newest first), the round's toys on the shelf
        /// (largest first) and the toys in each box.
        /// </summary>
        public static IEnumerable<string> ShowLines()
        {
            CubeContainer cc = CubeContainer.activeInstance;
            List<string> doodads = new List<string>();
            if (cc != null && cc.table != null) {
                for (int row = cc.table.Rows - 1; row >= 0; row--) {
                    for (int col = 0; col < cc.table.Cols; col++) {
                        Cube cube = cc.table[col, row];
                        foreach (Doodad d in cube == null ? new Doodad[0] : cube.GetComponentsInChildren<Doodad>()) {
                            doodads.Add("(" + col + "," + row + ") " + DoodadText(d));
                        }
                    }
                }
            }
            if (doodads.Count > 0) {
                yield return "doodads: " + string.Join(", ", doodads);
            }
            RecentToysCollection recent = Object.FindObjectOfType<RecentToysCollection>();
            if (recent != null && recent.madeToys.Count > 0) {
                yield return "recent toys: " + string.Join(", ", recent.madeToys.Select(ToyText));
            }
            MadeToysCollection made = Object.FindObjectOfType<MadeToysCollection>();
            if (made != null && made.madeToys.Count > 0) {
                yield return "made toys: " + string.Join(", ", made.madeToys.Select(ToyText));
            }
            foreach (ToyBox box in Object.FindObjectsOfType<ToyBox>().OrderBy(b => b.toyColour)) {
                MadeToy[] toys = box.GetComponentsInChildren<MadeToy>();
                if (toys.Length > 0) {
                    yield return "toy box " + box.toyColour + ": " + string.Join(", ", toys.Select(t => t.toySize));
                }
            }
        }

        static string DoodadText(Doodad d)
        {
            string text = d.name.Replace("(Clone)", "") + " x" + d.transform.localScale.x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            MeshFilter filter = d.GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? text + " " + filter.sharedMesh.name : text;
        }

        static string ToyText(MadeToy toy)
        {
            return toy.toyColour + " " + toy.toySize;
        }
    }
}
