/*
 * Holds an animal's name and derives from it the resource names of its head, helmet caption,
 * on-skate and in-helmet images and of its two sounds.
 */
using System;

namespace Assets.Classes.Models.TryReading
{
  public class SkateAnimal
  {
    public SkateAnimal(string name)
    {
      // Null, empty and whitespace-only names throw ArgumentException; an accepted name is stored
      // untrimmed, so any inner or outer spaces reach every derived name.
      if (!string.IsNullOrEmpty(name) && name.Trim().Length > 0)
        Name = name;
      else
        throw new ArgumentException("Attention! Wrong name of animal! " + name);
    }

    public string Name { get; private set; }

    public string GetHeadImageName()
    {
      return "image_head_" + Name + "_al";
    }

    public string GetHelmetCaptionImageName()
    {
      return "image_helmet_" + Name + "_al";
    }

    public string GetOnSkateImageName()
    {
      return "image_skate_" + Name + "_al";
    }

    public string GetInHelmetImageName()
    {
      return "image_skate_helmet_" + Name + "_al";
    }

    public string GetSoundName()
    {
      return "word_head_" + Name;
    }

    public string GetInHelmetSoundName()
    {
      return "word_helmet_" + Name;
    }
  }
}
