using System.Collections.Generic;

namespace Assets.Models
{
  /// <summary>
  /// One letter-cube puzzle: the pictured word and one cube per letter, in spelling order.
  /// </summary>
  public class MakeWordTask
  {
    public string Word { get; set; }
    public List<MakeWordCube> Cubes { get; set; }
  }
}
