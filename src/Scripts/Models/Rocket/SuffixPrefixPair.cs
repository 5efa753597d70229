/*
 * Immutable pair of a word's prefix and suffix; the constructor takes the prefix first, though the
 * fields are declared suffix first.
 */
namespace Assets.Scripts.Models.Rocket
{
  public class SuffixPrefixPair
  {
    private readonly string _suffix;
    private readonly string _prefix;

    public SuffixPrefixPair(string prefix, string suffix)
    {
      _suffix = suffix;
      _prefix = prefix;
    }

    public string Prefix
    {
      get { return _prefix; }
    }

    public string Suffix
    {
      get { return _suffix; }
    }
  }
}
