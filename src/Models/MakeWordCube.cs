namespace Assets.Models
{
  /// <summary>
  /// Letters on the turnable faces of one cube; Answer is the letter that spells the word and is
  /// one of Left, Right or Back.
  /// </summary>
  public class MakeWordCube
  {
    public char Left { get; set; }
    public char Right { get; set; }
    public char Back { get; set; }
    public char Answer { get; set; }
  }
}
