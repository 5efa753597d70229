/*
 * Describes one piece of a reward toy: its id, image name, drawing depth, position in contour
 * units and whether it is installed. Every part starts uninstalled, and only Install and Deinstall
 * change that flag.
 */
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    public class RewardPart
    {
        public RewardPart(string id, string imageName, int depth, Vector2 position)
        {
            Id = id;
            ImageName = imageName;
            Depth = depth;
            Position = position;
            IsInstalled = false;
        }

        public string Id { get; private set; }

        public string ImageName { get; private set; }

        public int Depth { get; private set; }

        public Vector2 Position { get; private set; }

        public bool IsInstalled { get; private set; }

        public void Install()
        {
            IsInstalled = true;
        }

        public void Deinstall()
        {
            IsInstalled = false;
        }
    }
}
