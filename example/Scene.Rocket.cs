// The rocket page's objects: the letters on the panel, the rocket with its three parts, their places and the crumble
// pieces, placed as the page's layout puts them.
using Assets.CyneTec.Unity3D.HandHint.Drag;
using Assets.Scripts.Models.Rocket;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildRocket(GameObject root)
        {
            var page = Get<RocketPage>();
            page.ConstructorsPanelLetters = new DraggableLetter[3];
            for (int i = 0; i < 3; i++)
            {
                // The panel on the left: one label a letter, one above another.
                var letter = Child(page.gameObject, "ConstructorsPanelLetters" + i);
                letter.transform.localPosition = new Vector3(-500, 150 - 150 * i);
                var label = letter.AddComponent<UILabel>();
                letter.AddComponent<BoxCollider>();
                page.ConstructorsPanelLetters[i] = letter.AddComponent<DraggableLetter>();
                page.ConstructorsPanelLetters[i].Widget = label;
            }

            page.HintHand = Hand<DragHandHint>(page.gameObject, "HintHand");

            var rocket = Child(page.gameObject, "Rocket");
            rocket.AddComponent<Animator>().runtimeAnimatorController =
                new PlaceholderAnimatorController { name = "Rocket" }.On("StartCrumble", "CrumblesHasAppeared", 1f);
            // The body is pulled upward once the rocket is let go at the launch.
            rocket.AddComponent<Rigidbody2D>().gravityScale = -0.2f;
            page.Rocket = rocket.AddComponent<Assets.Scripts.Models.Rocket.Rocket>();
            page.Rocket.Parts = new RocketPart[3];
            for (int i = 0; i < 3; i++)
            {
                // The parts wait on the right, one above another, to be lettered and then assembled.
                var part = Child(rocket, "Parts" + i);
                part.transform.localPosition = new Vector3(400, 250 - 250 * i);
                var texture = part.AddComponent<UITexture>();
                part.AddComponent<BoxCollider>();
                page.Rocket.Parts[i] = part.AddComponent<RocketPart>();
                page.Rocket.Parts[i].Widget = texture;
            }
            // The flame burns below the base: its place is given relative to the base.
            page.Rocket.Base = Child(rocket, "Base").AddComponent<UITexture>();
            page.Rocket.Ignition = Child(page.Rocket.Base.gameObject, "Ignition").AddComponent<Ignition>();
            page.Rocket.Ignition.gameObject.AddComponent<ParticleSystem>();
            Counts["Rocket.PlacesParts"] = 3;
            Counts["Rocket.CrumbleParts"] = 4;
        }

        static partial void ArrangeRocket(GameObject root)
        {
            var page = Get<RocketPage>();
            var rocket = page.Rocket;
            // The base stands low in the middle; the places above it follow the model.
            rocket.Base.transform.localPosition = new Vector3(-100, -300);
            rocket.Assembled.transform.localPosition = rocket.Base.transform.localPosition;
            foreach (var crumble in rocket.CrumbleParts)
            {
                crumble.gameObject.AddComponent<Rigidbody2D>();
                crumble.gameObject.AddComponent<UIAnchor>();
                crumble.transform.parent = rocket.CrumbleBase.transform;
            }
        }
    }
}
