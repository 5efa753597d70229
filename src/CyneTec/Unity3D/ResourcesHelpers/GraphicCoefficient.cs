/*
 * Reads a floating-point "scaleCoeff" value from a JSON text asset under Resources. It returns 1
 * when the path has no "Resources/" part or the asset is missing.
 */
using System.Globalization;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ResourcesHelpers
{
    public static class GraphicCoefficient
    {
        public const string DefaultJsonPath = "./Assets/Resources/ScalingRules.json";

        public static float GetCoefficient()
        {
            return GetCoefficient(DefaultJsonPath);
        }

        public static float GetCoefficient(string jsonPath)
        {
            int startInd = jsonPath.IndexOf("Resources/");
            if (startInd < 0)
            {
                Debug.LogError("GraphicCoefficient.GetCoefficient:Insert correct path for jsonPath.");
                return 1.0f;
            }

            // Tracing the default path: the part after "Resources/" is "ScalingRules.json", the
            // directory is "" and the name is "ScalingRules", so Resources.Load receives
            // "ScalingRules".
            string resourcesPath = jsonPath.Substring(startInd + "Resources/".Length);
            string directory = Path.GetDirectoryName(resourcesPath);
            string fileName = Path.GetFileNameWithoutExtension(resourcesPath);
            var path = Path.Combine(directory, fileName).Replace("\\", "/");
            var textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null) return 1.0f;
            var json = textAsset.text;
            var jsonObject = JSONObject.Parse(json);
            var coefSrt = jsonObject.GetString("scaleCoeff");
            // A fixed '.' decimal separator makes a value such as "1.5" parse the same way under
            // any device culture.
            return float.Parse(coefSrt, new NumberFormatInfo { NumberDecimalSeparator = ".", NumberGroupSeparator = "," });
        }
    }
}
