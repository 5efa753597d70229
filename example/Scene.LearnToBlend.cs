// The learn-to-blend page's scene part: Tommy on his bridge, three letters, three mode buttons, the
// airplane with the word's picture and the next-word button, as the inspector sets them.
using System.Reflection;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.Scripts.Models.LearnToBlend;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildLearnToBlend(GameObject root)
        {
            var page = Get<LearnToBlendPage>();
            Counts["LearnToBlendPage.Letters"] = 3;
            Counts["LearnToBlendPage.ModeButtons"] = 3;
            // Tommy and the airplane carry their widget, collider and animator on their own object.
            var turtle = Child(page.gameObject, "Turtle");
            turtle.AddComponent<Animator>();
            turtle.AddComponent<UISprite>();
            turtle.AddComponent<BoxCollider>();
            page.Turtle = turtle.AddComponent<Turtle>();
            var airplane = Child(page.gameObject, "Airplane");
            airplane.AddComponent<UISprite>().spriteName = "airplane";
            airplane.AddComponent<BoxCollider>();
            page.Airplane = airplane.AddComponent<Airplane>();
            // A hand hint moves its parent, so each hand sits in a holder of its own.
            page.HandHint = Hand<TapHandHint>(page.gameObject, "HandHint");
            page.Airplane.TapHandHint = Hand<TapHandHint>(airplane, "TapHandHint");
            page.NextTaskButton = Child(page.gameObject, "NextTaskButton");
            page.NextTaskButton.AddComponent<UISprite>().spriteName = "button_next";
            page.NextTaskButton.AddComponent<BoxCollider>();
        }

        static partial void ArrangeLearnToBlend(GameObject root)
        {
            var page = Get<LearnToBlendPage>();
            // The bridge: Tommy walks from x -600 to 600 over letters at -200, 0 and 200.
            page.Turtle.InitialPositionPoint.transform.localPosition = new Vector3(-600, -100);
            page.Turtle.TargetPositionPoint.transform.localPosition = new Vector3(600, -100);
            for (int i = 0; i < page.Letters.Length; i++)
            {
                page.Letters[i].transform.localPosition = new Vector3(-200 + 200 * i, 100);
            }
            page.Turtle.GetComponent<UISprite>().spriteName = "tommy";
            page.Airplane.InitialPoint.transform.localPosition = new Vector3(-1500, 300);
            page.Airplane.CenterPoint.transform.localPosition = new Vector3(0, 300);
            page.Airplane.EndPoint.transform.localPosition = new Vector3(1500, 300);

            // The progress bar stands at the top, clear of the mode buttons; three words earn a piece.
            page.ProgressBar.transform.localPosition = new Vector3(0, 330);
            typeof(RewardablePageBase).GetField("PassedLevelsForReward", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, 3);

            // The home button belongs to the navigation controls, which a fast crossing hides until the word has flown.
            page.HomeButton.transform.parent = page.NavigationControls.transform;

            var modes = new[] { ModeType.Cane, ModeType.Sneakers, ModeType.Skateboard };
            var handlers = new UIEventListener.VoidDelegate[] { go => page.SlowModeChecked(), go => page.NormalModeChecked(), go => page.FastModeChecked() };
            for (int i = 0; i < page.ModeButtons.Length; i++)
            {
                page.ModeButtons[i].ModeType = modes[i];
                page.ModeButtons[i].transform.localPosition = new Vector3(-150 + 150 * i, -320);
                page.ModeButtons[i].Widget.GetComponent<UISprite>().spriteName = "mode_" + modes[i].ToString().ToLowerInvariant();
                page.ModeButtons[i].WhiteSprite.SetActive(false);
                UIEventListener.Get(page.ModeButtons[i].gameObject).onClick = handlers[i];
            }
            UIEventListener.Get(page.NextTaskButton).onClick = go => page.NextTask();

        }
    }
}
