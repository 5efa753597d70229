// The make-words pages' scene part: the word's picture on its canvas, the submit button, the panel that holds
// the letter cubes and the cube prefab (six lettered faces on two rotation transforms, a pulse tween, a collider).
// The older root page, which no menu opens, stands beside the fuller one on the same cubes.
using System.Reflection;
using Assets.Pages;
using Assets.Scripts.Models.MakeWords;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>The root page's object (the fuller page's is "MakeWordsPage").</summary>
        public const string RootMakeWordsPageName = "RootMakeWordsPage";

        static partial void BuildMakeWords(GameObject root)
        {
            var cubePrefab = CubePrefab();
            // The letters' atlas asset carries its UIAtlas, as the project's prefab does.
            var atlas = Resources.Load<GameObject>("Images/_MakeWords/LettersAtlas/YellowLetters Atlas");
            atlas.AddComponent<UIAtlas>().texture = Resources.Load<Texture2D>("Images/_MakeWords/LettersAtlas/YellowLetters");

            var page = Get<Assets.Scripts.Pages.MakeWordsPage>();
            page.Cube3DPrefab = cubePrefab;
            page.Canvas = MakeWordsCanvas(page.gameObject);
            page.Canvas.Picture = Child(page.Canvas.gameObject, "Picture").AddComponent<UITexture>();
            page.SubmitButton = MakeWordsSubmitButton(page.gameObject);
            page.CubeContainerWidget = CubeContainer(page.gameObject);

            var rootPage = Child(root, RootMakeWordsPageName).AddComponent<global::MakeWordsPage>();
            Pages.Add(rootPage);
            rootPage.Cube3DPrefab = cubePrefab;
            rootPage.GameObjectsContainerWidget = Child(rootPage.gameObject, "GameObjectsContainerWidget").AddComponent<UISprite>();
            rootPage.Canvas = MakeWordsCanvas(rootPage.GameObjectsContainerWidget.gameObject);
            rootPage.Canvas.Picture = rootPage.ThingPicture = Child(rootPage.Canvas.gameObject, "ThingPicture").AddComponent<UITexture>();
            rootPage.ThingPictureAssistant = Child(rootPage.Canvas.gameObject, "ThingPictureAssistant").AddComponent<UITexture>();
            rootPage.ThingPicture.gameObject.AddComponent<BoxCollider>();
            rootPage.ThingPictureAssistant.gameObject.AddComponent<BoxCollider>();
            rootPage.SubmitButton = MakeWordsSubmitButton(rootPage.GameObjectsContainerWidget.gameObject);
            rootPage.CubeContainerWidget = CubeContainer(rootPage.GameObjectsContainerWidget.gameObject);
        }

        static partial void ArrangeMakeWords(GameObject root)
        {
            var page = Get<Assets.Scripts.Pages.MakeWordsPage>();
            page.Canvas.transform.localPosition = new Vector3(0, 200);
            page.SubmitButton.transform.localPosition = new Vector3(500, -250);
            // Six words a level, as the older page has it: four levels make the 24 tasks of a round.
            typeof(Assets.Scripts.Pages.RewardablePageBase).GetField("PassedLevelsForReward", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, 6);
            UIEventListener.Get(page.Canvas.gameObject).onClick = go => page.OnTapTaskImage();
            UIEventListener.Get(page.SubmitButton.gameObject).onClick = go => page.OnTapSubmitAnswer();
            // The hands move on when their clips end.
            page.TapHandHint.GetComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "hand" }
                .On("hand_Appears", "Appeared", 0.3f)
                .On("hand_Taps", "Finished", 0.7f);
            page.CubeSwipeHintHand.GetComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "swipe" }
                .On("hand_swipe", "Finished", 1.5f);

            var rootPage = Get<global::MakeWordsPage>();
            foreach (var picture in new[] { rootPage.ThingPicture, rootPage.ThingPictureAssistant })
            {
                UIEventListener.Get(picture.gameObject).onClick = go => rootPage.OnTapTaskImage();
            }
            UIEventListener.Get(rootPage.SubmitButton.gameObject).onClick = go => rootPage.OnTapSubmitAnswer();
        }

        /// <summary>The cube: Cube3D with its collider; below it the Y rotation transform (with the pulse tween), the X
        /// rotation transform and the six faces.</summary>
        private static GameObject CubePrefab()
        {
            var cube = Prefab<Cube3D>("Cube3D");
            cube.gameObject.AddComponent<BoxCollider>();
            cube.ObjectForYRotation = Child(cube.gameObject, "ObjectForYRotation").transform;
            // The pulse: the cube jumps to 1.2 times its size and shrinks back.
            var pulse = cube.ObjectForYRotation.gameObject.AddComponent<TweenScale>();
            pulse.from = Vector3.one * 1.2f;
            pulse.to = Vector3.one;
            pulse.duration = 0.3f;
            pulse.onFinished.Add(new EventDelegate(cube, "ScaleAnimationFinished"));
            cube.ObjectForXRotation = Child(cube.ObjectForYRotation.gameObject, "ObjectForXRotation").transform;
            var faces = cube.ObjectForXRotation.gameObject;
            cube.FrontFace = Face(faces, "FrontFace", new Vector3(0, 0, -0.5f));
            cube.BackFace = Face(faces, "BackFace", new Vector3(0, 0, 0.5f));
            cube.RightFace = Face(faces, "RightFace", new Vector3(0.5f, 0, 0));
            cube.LeftFace = Face(faces, "LeftFace", new Vector3(-0.5f, 0, 0));
            cube.TopFace = Face(faces, "TopFace", new Vector3(0, 0.5f, 0));
            cube.BottomFace = Face(faces, "BottomFace", new Vector3(0, -0.5f, 0));
            return cube.gameObject;
        }

        private static UISprite Face(GameObject parent, string name, Vector3 position)
        {
            var face = Child(parent, name).AddComponent<UISprite>();
            face.transform.localPosition = position;
            face.width = face.height = 1;
            return face;
        }

        /// <summary>The picture's canvas: the collider that a tap on the picture hits.</summary>
        private static Canvas MakeWordsCanvas(GameObject parent)
        {
            var canvas = Child(parent, "Canvas").AddComponent<Canvas>();
            canvas.gameObject.AddComponent<BoxCollider>();
            return canvas;
        }

        private static BoxCollider MakeWordsSubmitButton(GameObject parent)
        {
            var button = Child(parent, "SubmitButton");
            button.AddComponent<UISprite>().spriteName = "button_ok";
            return button.AddComponent<BoxCollider>();
        }

        /// <summary>The widget that the cubes are laid out in, on a panel of its own.</summary>
        private static UIWidget CubeContainer(GameObject parent)
        {
            var panel = Child(parent, "CubesPanel").AddComponent<UIPanel>();
            var container = Child(panel.gameObject, "CubeContainerWidget").AddComponent<UISprite>();
            container.width = 600;
            container.height = 200;
            return container;
        }
    }
}
