using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Main scene's objects for the profile and leaderboards, with their inspector values: the
    /// weekly leaderboard (tagged "Leaderboard") with its row prefabs, its climb animation, sounds
    /// and effects, the buttons that open and close it, and the UserInfo object that the native
    /// sign-in code reports to. The score screen shows its open and close buttons.
    /// </summary>
    public static class ProfileScene
    {
        const float RowWidth = 600f;
        const float RowHeight = 60f;

        static AnimationClip hideRank, showRank, scaleUpTrophy, idleTrophyFloat, slamTrophyFloat;

        public static void Build(HostOptions options)
        {
            GameObject userInfo = MainScene.Inactive("UserInfo");
            userInfo.AddComponent<UserInfo>();

            hideRank = Clip("RankHide", 0.2f);
            showRank = Clip("RankShow", 0.2f);
            scaleUpTrophy = Clip("TrophyScaleUp", 0.3f);
            idleTrophyFloat = Clip("TrophyIdleFloat", 1f);
            slamTrophyFloat = Clip("TrophySlam", 0.3f);

            GameObject board = MainScene.Inactive("Leaderboard");
            board.tag = "Leaderboard";
            GameObject background = Child(board, "LeaderboardBackground");
            background.AddComponent<UISprite>().spriteName = "LeaderboardBackground";
            background.transform.localScale = new Vector3(RowWidth, 900, 1);
            GameObject scrollView = Child(board, "LeaderboardScrollView");
            scrollView.AddComponent<UIDraggablePanel>();
            scrollView.GetComponent<UIPanel>().clipRange = new Vector4(0, -300, RowWidth, 600);
            GameObject rows = Child(scrollView, "LeaderboardRows");
            rows.transform.localPosition = new Vector3(0, -RowHeight / 2, 0);

            Leaderboard leaderboard = board.AddComponent<Leaderboard>();
            leaderboard.rowParent = rows.transform;
            leaderboard.rowPrefab = Row<LeaderboardProfileRow>("LeaderboardRow", "Row");
            leaderboard.playersRowPrefab = PlayersRow();
            leaderboard.animator = Animator(board);

            // The buttons that open and close the leaderboard will sit on the score screen; until the
            // menus are in, they are shown only when asked for.
            GameObject close = Button(Child(board, "LeaderboardCloseButton"), board, "Close");
            close.SetActive(false);
            close.transform.localPosition = new Vector3(RowWidth / 2 - 40, 420, 0);
            GameObject open = Button(MainScene.Inactive("LeaderboardOpenButton"), board, "Open");
            open.transform.localPosition = new Vector3(-RowWidth / 2 + 40, 500, 0);
            GameObject offscreen = MainScene.Inactive("LeaderboardOffscreenPoint");

            LeaderboardScaleToWidth scale = board.AddComponent<LeaderboardScaleToWidth>();
            scale.leaderboardOffscreenPoint = offscreen;
            scale.leaderboardObject = board;
            scale.leaderboardBackground = background;
            scale.leaderboardScrollview = scrollView;
            scale.leaderboardCloseButton = close;
            scale.leaderboardOpenButton = open;

            userInfo.SetActive(true);
            offscreen.SetActive(true);
            board.SetActive(true);
            open.SetActive(false);
        }

        static T Row<T>(string name, string labels) where T : LeaderboardProfileRow
        {
            GameObject prefab = EngineHost.NewPrefab(name);
            prefab.AddComponent<UIGridCell>().size = new Vector2(RowWidth, RowHeight);
            T row = prefab.AddComponent<T>();
            row.cellBackground = Child(prefab, labels + "Background").AddComponent<UISprite>();
            row.spriteForRanks = "LeaderboardRowBackground";
            row.cycleColoursForRanks = new[] { new Color(1f, 0.85f, 0.3f), new Color(0.8f, 0.85f, 0.9f), new Color(0.85f, 0.6f, 0.4f), Color.white };
            row.trophySpriteNames = new[] { "TrophyGold", "TrophySilver", "TrophyBronze" };
            row.profilePic = Child(prefab, labels + "Picture").AddComponent<UITexture>();
            row.profilePic.transform.localPosition = new Vector3(-180, 0, 0);
            row.defaultPic = new Texture2D(64, 64);
            row.username = Child(prefab, labels + "Name").AddComponent<UILabel>();
            row.username.transform.localPosition = new Vector3(-120, 0, 0);
            row.score = Child(prefab, labels + "Score").AddComponent<UILabel>();
            row.score.transform.localPosition = new Vector3(200, 0, 0);

            GameObject rank = Child(prefab, labels + "Rank");
            row.rank = rank.AddComponent<UILabel>();
            row.rankLocalPosition = new Vector3(-250, 0, 0);
            rank.transform.localPosition = row.rankLocalPosition;
            Animation animation = rank.AddComponent<Animation>();
            foreach (AnimationClip clip in new[] { hideRank, showRank, scaleUpTrophy, idleTrophyFloat, slamTrophyFloat }) {
                animation.AddClip(clip, clip.name);
            }

            TweenFrom tween = prefab.AddComponent<TweenFrom>();
            tween.fromOffset = new Vector3(RowWidth, 0, 0);
            tween.duration = 0.3f;
            tween.easeType = iTween.EaseType.easeOutQuad;
            row.tweenIn = tween;
            row.tweenDelay = 0.05f;
            return row;
        }

        static LeaderboardProfilePlayersRow PlayersRow()
        {
            LeaderboardProfilePlayersRow row = Row<LeaderboardProfilePlayersRow>("LeaderboardPlayersRow", "Player");
            GameObject prefab = row.gameObject;
            row.flash = Child(prefab, "PlayersRowFlash");
            row.flash.SetActive(false);
            row.screenFlash = Child(prefab, "ScreenFlash");
            row.screenFlash.SetActive(false);
            GameObject glow = Child(prefab, "GlowPlayersRow");
            glow.AddComponent<UISprite>().spriteName = "GlowPlayersRow";
            glow.AddComponent<Animation>().AddClip(Clip("GlowPlayersRow_ScrollUVFadeout", 0.2f), "GlowPlayersRow_ScrollUVFadeout");
            glow.SetActive(false);
            row.glowSprites = new[] { glow };
            row.particleSystems = new[] { Child(prefab, "PlayersRowSparkles").AddComponent<ParticleSystem>() };
            return row;
        }

        static LeaderboardAnimator Animator(GameObject board)
        {
            LeaderboardAnimator animator = board.AddComponent<LeaderboardAnimator>();
            animator.outAnimation = Tween(0.25f);
            animator.inAnimation = Tween(0.25f);
            animator.upAnimation = Tween(0.3f);
            animator.fallAnimation = Tween(0.3f);
            // More rows to pass: each one faster.
            animator.timeForNumRows = AnimationCurve.Linear(1, 1, 10, 4);
            animator.scrollWithRowMoving = true;
            animator.timeUntilColourSwitch = 0.15f;
            animator.timeUntilColourSwitchForPlayer = 0.1f;
            animator.delayBeforeSlamTrophies = 0.2f;
            animator.delayBeforeStart = 0.2f;
            animator.outOffset = new Vector3(-RowWidth - 50, 0, 0);
            animator.newRankParticles = new[] { Particles("NewRankGold"), Particles("NewRankSilver"), Particles("NewRankBronze"), Particles("NewRank") };

            GameObject sounds = Child(board, "LeaderboardSounds");
            animator.popRankSound = Child(sounds, "PopRankSound").AddComponent<SFXBuildUp>();
            animator.popRankSound.clipsForSize = new[] { Audio("PopRank1"), Audio("PopRank2"), Audio("PopRank3"), Audio("PopRank4") };
            animator.newRankSounds = new[] { Sound(sounds, "NewRankGoldSound"), Sound(sounds, "NewRankSilverSound"), Sound(sounds, "NewRankBronzeSound"), Sound(sounds, "NewRankSound") };
            animator.slideOutSound = Sound(sounds, "SlideOutSound");
            animator.slideInSound = Sound(sounds, "SlideInSound");
            animator.slideInSoundDelay = 0.1f;

            animator.hideRankAnimation = hideRank;
            animator.showRankAnimation = showRank;
            animator.scaleUpTrophy = scaleUpTrophy;
            animator.idleTrophyFloat = idleTrophyFloat;
            animator.slamTrophyFloat = slamTrophyFloat;
            return animator;
        }

        static CurveTween Tween(float duration)
        {
            return new CurveTween { curve = AnimationCurve.EaseInOut(0, 0, 1, 1), duration = duration };
        }

        static ParticleSystem Particles(string name)
        {
            ParticleSystem particles = EngineHost.NewPrefab(name).AddComponent<ParticleSystem>();
            particles.loop = false;
            particles.duration = 1f;
            return particles;
        }

        static SFXRandomClip Sound(GameObject parent, string name)
        {
            SFXRandomClip sound = Child(parent, name).AddComponent<SFXRandomClip>();
            sound.clips = new[] { Audio(name) };
            return sound;
        }

        static AudioClip Audio(string name)
        {
            return new AudioClip { name = name, length = 0.5f };
        }

        static AnimationClip Clip(string name, float length)
        {
            return new AnimationClip { name = name, length = length };
        }

        /// <summary>
        /// A button that sends functionName to target when clicked.
        /// </summary>
        static GameObject Button(GameObject button, GameObject target, string functionName)
        {
            button.AddComponent<BoxCollider>().size = new Vector3(60, 0, 40);
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = functionName;
            return button;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}
