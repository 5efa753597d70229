// The baseball page's scene: Tommy with his head, bat hand and legs, the throw points, the floor and the ball prefab,
// and the placeholder animations whose events move the bat's collider.
using System.Reflection;
using Assets.Scripts.Models.Baseball;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildBaseball(GameObject root)
        {
            var page = Get<BaseballPage>();
            page.Tommy = Child(page.gameObject, "Tommy").AddComponent<BaseballTommy>();
            var tommy = page.Tommy.gameObject;
            tommy.AddComponent<UISprite>().width = 300;
            tommy.GetComponent<UISprite>().height = 300;
            tommy.AddComponent<BoxCollider>();
            page.Tommy.Head = Child(tommy, "Head");
            page.Tommy.Head.AddComponent<Animator>();
            page.Tommy.Legs = Child(tommy, "Legs");
            page.Tommy.Legs.AddComponent<Animator>();
            page.Tommy.Hand = Child(tommy, "Hand");
            page.Tommy.Hand.transform.localPosition = new Vector3(40, 0);
            page.Tommy.Hand.AddComponent<UISprite>().width = 200;
            page.Tommy.Hand.AddComponent<Animator>();
            var arms = page.Tommy.Hand.AddComponent<BaseballTommyArms>();
            arms.ColliderForHit = Child(page.Tommy.Hand, "Bat");
            var bat = arms.ColliderForHit.AddComponent<BoxCollider2D>();
            bat.size = new Vector2(40, 240);
            bat.enabled = false;

            page.BallsGenerator = Child(page.gameObject, "BallsGenerator").AddComponent<BallsGenerator>();
            var generator = page.BallsGenerator;
            generator.Tommy = tommy.GetComponent<UISprite>();
            generator.HitCollider = bat;
            generator.OutLine = Child(generator.gameObject, "Floor").AddComponent<BoxCollider2D>();
            generator.OutLine.transform.localPosition = new Vector3(0, -360);
            generator.OutLine.size = new Vector2(1280, 80);
            generator.PointsToThrowIn = new[] { Child(generator.gameObject, "Point0"), Child(generator.gameObject, "Point1") };
            generator.PointsToThrowIn[0].transform.localPosition = new Vector3(560, 40);
            generator.PointsToThrowIn[1].transform.localPosition = new Vector3(560, 0);

            // The ball: a 60 px box that a gentle gravity bends down onto the bat, then the floor.
            var ball = Prefab<Ball2D>("Ball");
            ball.gameObject.AddComponent<UIStretch>();
            ball.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
            ball.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0.036f;
            generator.BallPrefab = ball.gameObject;
        }

        static partial void ArrangeBaseball(GameObject root)
        {
            var page = Get<BaseballPage>();
            // Three right balls make a round (the inspector's value).
            typeof(RewardablePageBase).GetField("PassedLevelsForReward", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, 3);
            // Pressing extends the bat (pose 5 to 1) with its collider on; releasing brings it back to the shoulder
            // with the collider off; a hit swings it through.
            page.Tommy.Hand.GetComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "TommyArms" }
                .On("ExtendBat", "EnableCollider", 0f)
                .On("ExtendBat", "LayoutHitBase", 0.05f, 4).On("ExtendBat", "LayoutHitBase", 0.1f, 3)
                .On("ExtendBat", "LayoutHitBase", 0.15f, 2).On("ExtendBat", "LayoutHitBase", 0.2f, 1)
                .On("BatToShoulder", "LayoutHitBase", 0.05f, 2).On("BatToShoulder", "LayoutHitBase", 0.1f, 3)
                .On("BatToShoulder", "LayoutHitBase", 0.15f, 4).On("BatToShoulder", "LayoutHitBase", 0.2f, 5)
                .On("BatToShoulder", "DisableCollider", 0.2f)
                .On("HitBall", "LayoutHitBase", 0.05f, 2).On("HitBall", "LayoutHitBase", 0.1f, 3)
                .On("HitBall", "HalfOfHit", 0.15f)
                .On("HitBall", "LayoutHitBase", 0.2f, 4).On("HitBall", "LayoutHitBase", 0.25f, 5)
                .On("HitBall", "HitCompleted", 0.3f);
            // Tommy turns to us in half a second: RotateToUsAndBlink waits for the clip's length (nothing takes the event).
            page.Tommy.Head.GetComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "TommyHead" }
                .On("RotateToUs", "RotatedToUs", 0.5f);
        }
    }
}
