/*
 * Holds fixed label paths per pot: for each of four PotType values, a table of 18 Vector3 points
 * and the pot's original size. Data is built once, when the class is first used, and is shared by
 * every reader. Both properties can be set only inside this class, so the initializers below are
 * the only place their values are given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest
{
    /// <summary>
    /// Instances are meant to come from Data; outside code can construct one but cannot set its
    /// properties, so such an object keeps a null array and a zero size.
    /// </summary>
    public class PotAnimationData
    {
        /// <summary>
        /// Looking up a PotType that has no entry here makes the indexer throw
        /// KeyNotFoundException, which TryGetValue avoids. Every entry has exactly 18 points, laid
        /// out as six rows of three, and in each pot the first three and last three points are the
        /// same point, so the path holds there at both ends. Points 8 to 10 share the largest z:
        /// about −98 to −100 for Yellow and Pink, and +100 to +102 for Blue and Brown.
        /// </summary>
        public static readonly Dictionary<PotType, PotAnimationData> Data = new Dictionary<PotType, PotAnimationData>
        {
            {PotType.Yellow, new PotAnimationData
                            {
                                LabelAnimationCoordinates = new []
                                {
                                    new Vector3(00.00f, -69.00f, 000.00f),new Vector3(00.00f, -69.00f, 000.00f),new Vector3(00.00f, -69.00f, 000.00f),
                                    new Vector3(00.00f, -69.00f, -10.880f),new Vector3(-8.00f,-59.00f, -23.800f),new Vector3(-23.0f, -44.00f, -42.600f),
                                    new Vector3(-25.0f, 10.00f, -70.600f), new Vector3(-22.0f, 23.00f, -98.400f), new Vector3(-23.0f, 14.00f, -98.400f),
                                    new Vector3(-21.0f, -17.0f, -98.400f), new Vector3(-20.0f, -27.0f, -69.400f), new Vector3(-15.0f, -41.0f, -42.600f),
                                    new Vector3(-08.0f, -58.0f, -23.700f), new Vector3(-01.0f, -66.0f, -10.500f),new Vector3(0.00f, -69.00f, 000.00f),
                                    new Vector3(0.00f, -69.00f, 000.00f),  new Vector3(0.00f, -69.00f, 000.00f),  new Vector3(0.00f, -69.00f, 000.00f)
                                },
                                OriginalSize = new Vector2(276,317)
                            }},
            {PotType.Pink, new PotAnimationData
                            {
                                LabelAnimationCoordinates = new []
                                {
                                    new Vector3(0.00f, -167.00f, 0.00f),new Vector3(0.00f, -167.00f, 0.00f),new Vector3(0.00f, -167.00f, 0.00f),
                                    new Vector3(-2f, -164f, -6f),new Vector3(-11.00f,-158f, -18.000f),new Vector3(-32.0f, -136.00f, -43.700f),
                                    new Vector3(-31.0f, -084.00f, -70.600f), new Vector3(-25.0f, -067.00f, -099.800f), new Vector3(-25.0f, -078.00f, -099.800f),
                                    new Vector3(-26.0f, -115.0f, -099.800f), new Vector3(-26.0f, -121.0f, -70.600f), new Vector3(-22.0f, -135.0f, -43.400f),
                                    new Vector3(-10.0f, -157.0f, -17.500f), new Vector3(-2.00f, -164.00f, -6.100f),new Vector3(0.00f, -167.00f, 0.00f),
                                    new Vector3(0.00f, -167.00f, 0.00f),  new Vector3(0.00f, -167.00f, 0.00f),  new Vector3(0.00f, -167.00f, 0.00f)
                                },
                                OriginalSize = new Vector2(286,504)
                            }},
            {PotType.Blue, new PotAnimationData
                            {
                                LabelAnimationCoordinates = new []
                                {
                                    new Vector3(-4.00f, -20.00f, 0.00f),new Vector3(-4.00f, -20.00f, 0.00f),new Vector3(-4.00f, -20.00f, 0.00f),
                                    new Vector3(002.60f, -21.00f, 007.84f),new Vector3(012.30f,-21.20f, 021.60f),new Vector3(19.800f, -21.40f, 041.60f),
                                    new Vector3(22.50f, 002.90f, 065.27f), new Vector3(19.16f, 021.50f, 100.00f), new Vector3(19.16f, 015.00f, 100.00f),
                                    new Vector3(20.30f, -02.70f, 100.00f), new Vector3(18.65f, -15.00f, 065.00f), new Vector3(14.00f, -22.30f, 041.70f),
                                    new Vector3(05.80f, -22.18f, 022.00f), new Vector3(-2.40f, -20.80f, 008.15f),new Vector3(-4.00f, -20.00f, 0.00f),
                                    new Vector3(-4.00f, -20.00f, 0.00f),  new Vector3(-4.00f, -20.00f, 0.00f),  new Vector3(-4.00f, -20.00f, 0.00f)
                                },
                                OriginalSize = new Vector2(272,297)
                            }},
            {PotType.Brown, new PotAnimationData
                            {
                                LabelAnimationCoordinates = new []
                                {
                                    new Vector3(-2.60f, -68.78f, 00.00f),new Vector3(-2.60f, -68.78f, 00.00f),new Vector3(-2.60f, -68.78f, 00.00f),
                                    new Vector3(7.95f, -68.78f, 06.55f),new Vector3(18.10f, -63.20f, 16.720f),new Vector3(31.90f, -54.60f,33.100f),
                                    new Vector3(31.06f, 003.70f,64.000f), new Vector3(24.50f, 29.40f, 102.10f), new Vector3(24.50f, 24.50f, 102.10f),
                                    new Vector3(24.50f, -06.60f, 102.10f),new Vector3(28.30f,-35.10f, 64.200f), new Vector3(25.60f, -54.70f, 33.600f),
                                    new Vector3(16.30f, -63.00f, 17.000f),new Vector3(8.40f, -67.43f, 06.400f), new Vector3(2.60f, -68.70f, 00.000f),
                                    new Vector3(-2.60f, -68.78f, 00.00f),  new Vector3(-2.60f, -68.78f, 00.00f),  new Vector3(-2.60f, -68.78f, 00.00f)
                                },
                                OriginalSize = new Vector2(288,324)
                            }}
        };

        /// <summary>
        /// Indices run 0–17. The array is shared, so writing an element changes the path for every
        /// later reader of that pot.
        /// </summary>
        public Vector3[] LabelAnimationCoordinates { get; private set; }
        /// <summary>
        /// Holds x then y in the order of the literals, for example Pink is (286, 504); Vector2 is
        /// a struct, so a caller gets a copy and cannot alter the table through it.
        /// </summary>
        public Vector2 OriginalSize { get; private set; }
    }
}
