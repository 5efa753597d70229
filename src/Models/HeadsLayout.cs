/*
 * Lays out the current animal's name as a centred row of letter objects, then shows and fades in
 * corner buttons that display head images. Letter colliders are switched on and off together with
 * the corners.
 */
using UnityEngine;

namespace Assets.Models
{
  public class HeadsLayout : TryReadingLayout
  {
    public Letter[] Letters;
    [HideInInspector] public Classes.Models.TryReading.SkateAnimal Animal;

    public override void SetCorners(Classes.Models.TryReading.SkateAnimal[] animals)
    {
      CornersManager.SetCorners(animals, false);
    }

    public override void ShowLayout()
    {
      ShowSkate();
      CornersManager.SetCornersActive(true);
      CornersManager.AnimateAlphaCorners(0, 1, 700, null);
    }

    private void ShowSkate()
    {
      var sumWidth = 0;
      var letterWidths = new int[3];
        // The first pass sums the letter widths, widening 'm' and 'w' by half, e.g. a width of 40
        // becomes 60.
        for(var index = 0; index < Animal.Name.Length; index++)
        {
          var letter = Animal.Name[index];
          letterWidths[index] = letter == 'm' || letter == 'w'
            ? (int)(Letters[index].LetterWidget.width * 1.5f)
            : Letters[index].LetterWidget.width;
          sumWidth += letterWidths[index];
        }
        var allWidth = 0f;
          for(var index = 0; index < Animal.Name.Length; index++)
          {
            var letter = Animal.Name[index];
            if(index >= Letters.Length)
              break;      
            // Each centre lies half the previous width plus half its own past the previous centre,
            // and subtracting half the sum centres the row, e.g. widths 40, 60, 40 give x = -50,
            // 0, 50.
            allWidth +=index >= 1 ? 0.5f*(letterWidths[index - 1] + letterWidths[index]) : 0.5f*letterWidths[index];
            // Letters are raised by 15% of their own height.
            Letters[index].transform.localPosition = new Vector3(allWidth - 0.5f*sumWidth,0.15f*Letters[index].LetterWidget.height);
            Letters[index].LetterName = letter.ToString();
            Letters[index].HightlightWhenPress = true;
          }
    }

    public override void SetTouchStatus(bool enableTouches)
    {
      foreach (var letter in Letters)
      {
        letter.GetComponent<BoxCollider>().enabled = enableTouches;
      }
      base.SetTouchStatus(enableTouches);
    }
  }
}
