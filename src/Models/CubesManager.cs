/*
 * Builds and drives the row of 3D letter cubes for one make-word task. Callers set MakeWordCubes
 * and Word, and after LoadCubesAtlas has supplied the face atlas, AttachCubes creates one Cube3D
 * per entry. It hides the front face of the first given number of cubes and lets only those
 * rotate. IsTaskSolved and GetFirstUnansweredCube compare each cube's visible face with the answer
 * at the same index. AnimateSolvedTask chains scale animations from cube to cube through
 * _cubeIndex, then plays the word and a random praise sound and calls back after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Pages;
using Assets.Scripts;
using static Assets.Scripts.Application;
using UnityEngine;

namespace Assets.Models
{
  public class CubesManager
  {
    const int ComplementsCount = 20;

    private const string PathToCubesAtlas = "Images/_MakeWords/LettersAtlas/YellowLetters Atlas";

    /// <summary>
    /// AttachCubes replaces this with 117 before laying out the cubes.
    /// </summary>
    int CubeSizeInScale = 108;

    private readonly GameObject _cube3DPrefab;

    private GameObject _cubesParent;

    private List<Cube3D> _cubes3D;

    private int _cubeIndex;

    private List<MakeWordCube> _makeWordCubes;

    private int _cubesCount;

    private GameObject _loadedCubesAtlasPrefab;

    private UIAtlas _cubesAtlas;

    public event EventHandler CubeRotated;

    #region Properties
    public List<MakeWordCube> MakeWordCubes
    {
      get { return _makeWordCubes; }
      set
      {
        _makeWordCubes = value;
        // _cubesCount keeps the size used for layout, so a null list cannot be assigned here.
        _cubesCount = _makeWordCubes.Count;
      }
    }
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public string Word { get; set; }
    #endregion

    #region Public methods
    public CubesManager(GameObject cube3DPrefab)
    {
      _cube3DPrefab = cube3DPrefab;
    }

    public void LoadCubesAtlas()
    {
      _loadedCubesAtlasPrefab = Resources.Load<GameObject>(PathToCubesAtlas);
      if (_loadedCubesAtlasPrefab == null)
      {
        Debug.LogError("CubesManager: I can't load Atlas");
      }
      else
      {
        _cubesAtlas = _loadedCubesAtlasPrefab.GetComponent<UIAtlas>();
      }
    }

    public void UnloadCubesAtlas()
    {
      // _cubes3D exists only after AttachCubes has run, and _cubesAtlas only after LoadCubesAtlas
      // has succeeded.
      foreach (var cube in _cubes3D)
      {
        cube.RemoveAtlas();
      }

      Resources.UnloadAsset(_cubesAtlas.texture);
    }

    public void AttachCubes(UIWidget cubesParent, int countUnknownLetters)
    {
      _cubesParent = cubesParent.gameObject;
      // Unity's Destroy takes effect at the end of the frame. Only children on the 3D_Cubes layer
      // are removed, and other children of the container stay.
      RemoveCubesFromGameObject(cubesParent.gameObject);

      _cubes3D = new List<Cube3D>();
      CubeSizeInScale = 117;

      // Each cube is S wide with a gap of 0.5S, so n cubes span S*(1.5n-0.5), and the rest of the
      // width becomes padding. For example, width 600 with 3 cubes of 117 gives a row of 468 and
      // padding 132. The centers are then at 124.5, 300 and 475.5.
      var sidePadding = (int)(cubesParent.width - CubeSizeInScale * (1.5f * _cubesCount - .5f));
      float xCenter = .5f * CubeSizeInScale + .5f * sidePadding;
      for (int i = 0; i < MakeWordCubes.Count; i++)
      {
        MakeWordCube makeWordCube = MakeWordCubes[i];

        var cube = NGUITools.AddChild(cubesParent.gameObject, _cube3DPrefab).GetComponent<Cube3D>();
        cube.gameObject.layer = LayerMask.NameToLayer("3D_Cubes");
        cube.transform.localScale = new Vector3(CubeSizeInScale, CubeSizeInScale, CubeSizeInScale);
        // CubeSizeInScale is an int, so 117/2 gives 58.
        cube.transform.localPosition = new Vector3(xCenter, 0, CubeSizeInScale / 2);

        var faces = new Dictionary<string, string>();
        faces.Add("leftFace", makeWordCube.Left.ToString());
        faces.Add("rightFace", makeWordCube.Right.ToString());
        faces.Add("backFace", makeWordCube.Back.ToString());
        // With 2 unknown letters on a three-letter word, cubes 0 and 1 show "unknown" and cube 2
        // shows its answer.
        if (i + 1 <= countUnknownLetters)
        {
          faces.Add("frontFace", "unknown");
          cube.RotationEnabled = true;
        }
        else
        {
          faces.Add("frontFace", makeWordCube.Answer.ToString());
          cube.RotationEnabled = false;
        }

        cube.SetFaces(faces, _cubesAtlas);
        // The lambda captures this iteration's cube, so each click plays that cube's own face.
        cube.ClickOnCube += (sender, args) =>
        {
          MediaPlayer.PlaySound(cube.VisibleFaceString());
        };
        cube.Rotated += (sender, args) =>
        {
          // A cube that is held or still turning shows no face yet: the check waits for the last to settle.
          if (_cubes3D.Any(other => other != cube && other.RotationEnabled && other.IsTurning)) return;
          if (CubeRotated != null) CubeRotated(this, EventArgs.Empty);
        };

        _cubes3D.Add(cube);
        xCenter += 1.5f * CubeSizeInScale;
      }
    }

    public void DisableTouchOfCubes()
    {
      foreach (var cube3D in _cubes3D)
      {
        var boxCollider = cube3D.gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
          UnityEngine.Object.Destroy(boxCollider);
        }
      }
    }
    #endregion

    public bool IsTaskSolved()
    {
      for (int i = 0; i < _makeWordCubes.Count; i++)
      {
        // Cubes are matched by index, so this assumes AttachCubes was built from the current
        // MakeWordCubes.
        if (!_makeWordCubes[i].Answer.ToString().Equals(_cubes3D[i].VisibleFaceString()))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// The first cube, in spelling order, whose front face is not its answer; null when all are,
    /// or while a cube up to it turns.
    /// </summary>
    public Cube3D GetFirstUnansweredCube()
    {
      for (int i = 0; i < _makeWordCubes.Count; i++)
      {
        // A turning cube shows no face yet: no cube is named until it settles.
        if (_cubes3D[i].IsTurning)
        {
          return null;
        }
        if (!_makeWordCubes[i].Answer.ToString().Equals(_cubes3D[i].VisibleFaceString()))
        {
          return _cubes3D[i];
        }
      }

      return null;
    }

    public void AnimateSolvedTask(Action OnCompleteAnimation)
    {
      MediaPlayer.StopAllSounds();
      
      // Starting at -1 makes the first AnimateNextCube animate cube 0.
      _cubeIndex = -1;
      foreach (var cube3D in _cubes3D)
      {
        // Each cube except the last starts the next one when its scale animation ends. The last
        // one instead plays the word followed by one of the numbered praise clips, 1 to 20.
        if (cube3D == _cubes3D.Last())
        {
          cube3D.OnFinishedScaleAnimation += (sender, args) =>
          {
            var rand = new System.Random();
            MediaPlayer.PlaySoundsLine(
              "shared/act4_5_6_word_" + Word,
              "Complements/correct" + rand.Next(1, ComplementsCount + 1));

            if (OnCompleteAnimation != null)
            {
              // The timer is added to the cube container and destroys itself in its first Tick.
              // The callback therefore runs once, 3.5 s after the sounds start.
              var timer = _cubesParent.AddComponent<DispatcherTimer>();
              timer.Interval = TimeSpan.FromMilliseconds(3500);
              timer.Tick += (o, eventArgs) =>
              {
                OnCompleteAnimation();
                UnityEngine.Object.Destroy(timer);
              };
              timer.Begin();
            }
          };

          break;
        }

        cube3D.OnFinishedScaleAnimation += (sender, args) =>
        {
          AnimateNextCube();
        };
      }

      AnimateNextCube();
    }

    public void AnimateNextCube()
    {
      _cubeIndex++;
      // This extra call after the last cube finishes does nothing.
      if (_cubeIndex >= _cubes3D.Count)
      {
        return;
      }

      MediaPlayer.DeferredSoundPlay(_cubes3D[_cubeIndex].VisibleFaceString(), 200, false);
      _cubes3D[_cubeIndex].SetScaleAnimation();      
    }

    private void RemoveCubesFromGameObject(GameObject deleteFromMe)
    {
      foreach (Transform childTransform in deleteFromMe.transform)
      {
        if (childTransform.gameObject.layer == LayerMask.NameToLayer("3D_Cubes"))
        {
          UnityEngine.Object.Destroy(childTransform.gameObject);
        }
      }
    }

    public void StopAllAnimations()
    {
      foreach (var cube3D in _cubes3D)
      {
        cube3D.CancelTweenScaleAnimation();
      }
    }
  }
}
