/*
 * Immutable description of one rocket part: sequence id, image name, size, position in the rocket
 * and relative label position, all fixed by the constructor.
 */
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
  public class RocketPartModel
  {
    public RocketPartModel(short sequenceId, string imageName, Vector2 size, float positionInRocket, float labelRelativePosition)
    {
      SequenceId = sequenceId;
      ImageName = imageName;
      Size = size;
      PositionInRocket = positionInRocket;
      LabelRelativePosition = labelRelativePosition;
    }

    public short SequenceId { get; private set; }

    public string ImageName { get; private set; }

    public Vector2 Size { get; private set; }

    public float PositionInRocket { get; private set; }

    public float LabelRelativePosition { get; private set; }
  }
}
