/*
 * Describes a build by four settable strings, and keeps one process-wide static dictionary of such
 * records keyed by string, created empty.
 */
using System.Collections.Generic;

namespace Assets.CyneTec.Unity3D.MoreGames
{
    public class BuildsRelation
    {
        public static readonly Dictionary<string, BuildsRelation> AllBuilds = new Dictionary<string, BuildsRelation>();

        public string Full { get; set; }
        public string Free { get; set; }
        public string Platform { get; set; }
        public string StoreName { get; set; }
    }
}
