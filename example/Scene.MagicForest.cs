// The magic forest's scene: the wizard, four pots under their family, four rocks with letters, the cauldron
// with its pouring area and points, the hand hint, and the animation events that the code waits for.
using System.Reflection;
using Assets.CyneTec.Unity3D.HandHint.Drag;
using Assets.Scripts;
using Assets.Scripts.Models.MagicForest;
using Assets.Scripts.Models.MagicForest.DebugTool;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        private static readonly PotType[] PotTypes = { PotType.Yellow, PotType.Pink, PotType.Blue, PotType.Brown };

        static partial void BuildMagicForest(GameObject root)
        {
            var page = Get<MagicForestPage>();
            // The scaler that the pots and rocks size their letters by sits on the page, over its background.
            var scaler = page.gameObject.AddComponent<SmartScaler>();
            scaler.BackgroundTexture = Child(page.gameObject, "Background").AddComponent<UITexture>();
            scaler.BackgroundTexture.mainTexture = Resources.Load<Texture2D>("Textures/act5/forest");

            page.Tommy = Child(page.gameObject, "Tommy").AddComponent<Wizard>();
            page.Tommy.gameObject.AddComponent<UISprite>().spriteName = "wizard";
            page.Tommy.gameObject.AddComponent<Animator>();

            page.HintHand = Hand<DragHandHint>(page.gameObject, "HintHand");

            page.Cauldron = Child(page.gameObject, "Cauldron").AddComponent<Cauldron>();
            var cauldronSprite = page.Cauldron.gameObject.AddComponent<UISprite>();
            cauldronSprite.spriteName = "cauldron";
            cauldronSprite.width = cauldronSprite.height = 200;
            page.Cauldron.gameObject.AddComponent<Animator>();
            Counts["Cauldron.SpinControllers"] = 4;
            Counts["Cauldron.RealFireworks"] = 3;

            page.PouringRegion = Child(page.gameObject, "PouringRegion").AddComponent<EllipseArea>();
            page.PouringRegion.CirclePrefab = Prefab<Ellipse>("Ellipse").gameObject;
            page.PouringPointLeft = Child(page.gameObject, "PouringPointLeft").transform;
            page.PouringPointRight = Child(page.gameObject, "PouringPointRight").transform;

            page.Pots = new Pot[PotTypes.Length];
            for (int i = 0; i < page.Pots.Length; i++)
            {
                var pot = Child(page.gameObject, "Pots" + i);
                var image = Child(pot, "Image").AddComponent<UISprite>();
                image.spriteName = "pot_" + PotTypes[i].ToString().ToLowerInvariant();
                image.width = (int)PotAnimationData.Data[PotTypes[i]].OriginalSize.x;
                image.height = (int)PotAnimationData.Data[PotTypes[i]].OriginalSize.y;
                image.depth = 5;
                pot.AddComponent<Animator>();
                pot.AddComponent<BoxCollider>();
                page.Pots[i] = pot.AddComponent<Pot>();
                page.Pots[i].Type = PotTypes[i];
                page.Pots[i].Widget = image;
                page.Pots[i].LabelContainer = Child(pot, "LabelContainer").AddComponent<UIWidget>();
                page.Pots[i].LabelContainer.width = 240;
                page.Pots[i].FirstPartOfWord = Child(page.Pots[i].LabelContainer.gameObject, "FirstPartOfWord").AddComponent<UILabel>();
                page.Pots[i].SuffixPartOfWord = Child(page.Pots[i].LabelContainer.gameObject, "SuffixPartOfWord").AddComponent<UILabel>();
            }

            page.Rocks = new Rock[PotTypes.Length];
            for (int i = 0; i < page.Rocks.Length; i++)
            {
                var rock = Child(page.gameObject, "Rocks" + i);
                var stone = rock.AddComponent<UISprite>();
                stone.width = 180;
                stone.height = 160;
                rock.AddComponent<BoxCollider>();
                page.Rocks[i] = rock.AddComponent<Rock>();
                page.Rocks[i].Widget = stone;
                page.Rocks[i].Id = i + 1;
                page.Rocks[i].LetterLabel = Child(rock, "LetterLabel").AddComponent<UILabel>();
                page.Rocks[i].LetterLabel.depth = 10;
            }
        }

        static partial void ArrangeMagicForest(GameObject root)
        {
            var page = Get<MagicForestPage>();
            // Placed once their children are in (a child added keeps its place in the world). Yellow and
            // pink pots stand left of the cauldron, blue and brown right of it; the rocks above them.
            page.Tommy.transform.localPosition = new Vector3(450, 100);
            page.Cauldron.transform.localPosition = new Vector3(0, -120);
            page.PouringPointLeft.localPosition = new Vector3(-170, -10);
            page.PouringPointRight.localPosition = new Vector3(130, -10);
            var potX = new[] { -540f, -340f, 340f, 540f };
            for (int i = 0; i < page.Pots.Length; i++)
            {
                page.Pots[i].transform.localPosition = page.Pots[i].InitialPosition = new Vector2(potX[i], -260);
                page.Rocks[i].transform.localPosition = new Vector3(-450 + 300 * i, 250);
            }

            page.Tommy.GetComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "Tommy" }
                .On("StartAppear", "HasAppeared", 1.5f)
                .On("StartDisappear", "HasDisappeared", 1.5f);
            // Each colour's potion spins and stops with the StopSpin event.
            foreach (var controller in page.Cauldron.SpinControllers)
            {
                ((PlaceholderAnimatorController)controller).On("StartSpin", "StopSpin", 3f);
            }
            page.Cauldron.GetComponent<Animator>().runtimeAnimatorController = page.Cauldron.SpinControllers[0];

            // The progress bar stands at the top and counts a round's four pots; a round earns a piece.
            page.ProgressBar.transform.localPosition = new Vector3(0, 360);
            typeof(RewardablePageBase).GetField("PassedLevelsForReward", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, 4);
        }
    }
}
