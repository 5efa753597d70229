/*
 * Checks activation codes against a table of SHA-1 hashes with expiry dates read from a Resources
 * JSON asset. A matching code whose date has not passed sets the application's IsActivated option.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Assets.CyneTec.Unity3D.Application;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.PromoCode
{
    public class ActivationCodeManager
    {
        private const string DefalultPathToJson = "promo_codes.json";
        private Dictionary<string, System.DateTime> _activationCodes = new Dictionary<string, System.DateTime>();

        public ActivationCodeManager()
            : this(DefalultPathToJson)
        {
        }

        public ActivationCodeManager(string pathToJson)
        {
            // The codes file is a text asset under Resources, e.g. "promo_codes.json" loads
            // "promo_codes": an object of hash keys and expiry dates. None is shipped, so without it
            // every code is refused.
            var jsonAsset = Resources.Load<TextAsset>(System.IO.Path.ChangeExtension(pathToJson, null));
            if (jsonAsset == null) return;
            foreach (var pair in Boomlagoon.JSON.JSONObject.Parse(jsonAsset.text))
            {
                // Dates use the invariant culture; a key that appears twice makes Dictionary.Add
                // throw.
                _activationCodes.Add(pair.Key, System.DateTime.Parse(pair.Value.Str, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public ActivationResult TryActivate(string code)
        {
            // The code is uppercased before hashing, so matching ignores letter case, and keys
            // must be lowercase hex hashes.
            string codeHash = Sha1(code.ToUpper());

            if (!_activationCodes.ContainsKey(codeHash))
            {
                return ActivationResult.InvalidCode;

            }
            // Only the date part is kept, so a code dated the 10th counts as expired from midnight
            // at the start of the 10th, local time.
            if (_activationCodes[codeHash].Date < System.DateTime.Now)
            {
                return ActivationResult.ExpiredCode;
            }

            ApplicationBase.Options.IsActivated = true;
            return ActivationResult.Success;
        }

        private string Sha1(string text)
        {
            // Hashing works on Latin-1 bytes of the text.
            Encoding encoding = Encoding.GetEncoding("ISO-8859-1");

            byte[] data = encoding.GetBytes(text);

            var sha = new SHA1CryptoServiceProvider();
            byte[] hashBytes = sha.ComputeHash(data);

            // BitConverter gives pairs such as "AB-CD"; dropping the dashes and lowercasing yields
            // 40 lowercase hex characters.
            return System.BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
        }

        public enum ActivationResult
        {
            Success,
            InvalidCode,
            ExpiredCode
        }
    }
}
