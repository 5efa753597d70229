/*
 * Serves letter-choice rounds from ListWords.MagicForestTasks. Each round offers one correct
 * letter of the current family plus its first three wrong letters, in shuffled order unless
 * rightLetterFirst is set. NextFamily must run before NextLetterSet or any property is read,
 * because the family index starts at -1. The family order is reshuffled on the first call and
 * after the last family has been used.
 */
using Assets.CyneTec.Unity3D.StandardClassesExtended;

namespace Assets.Scripts.Models.MagicForest
{
    public class MagicForestDataManager
    {
        /// <summary>
        /// Rounds cycle through four correct letters, so each family needs at least four correct
        /// letters and three wrong letters.
        /// </summary>
        private const int CorrectLettersCount = 4;

        private readonly int _familiesCount;

        private int _familyToSolveIndex;
        private int _correctLetterIndex;
        private readonly WordFamily[] _wordFamilies = ListWords.MagicForestTasks;

        public MagicForestDataManager()
        {
            _familiesCount = _wordFamilies.Length;
            _familyToSolveIndex = -1;
        }

        public string Family { get; private set; }

        public string CorrectLetter { get; private set; }

        public string[] Letters { get; private set; }

        private WordFamily CurrentFamily
        {
            get { return _wordFamilies[_familyToSolveIndex]; }
        }

        public void NextLetterSet()
        {
            _correctLetterIndex++;

            // After the fourth round of a family, it wraps back to the first correct letter.
            if (_correctLetterIndex >= CorrectLettersCount)
            {
                _correctLetterIndex = 0;
            }

            CurrentFamily.WrongLetters.Shuffle();

            LoadLetterSet();
        }

        public void NextFamily(bool rightLetterFirst = false)
        {
            _familyToSolveIndex++;

            // The == 0 case catches the first call, which moves the index up from -1.
            if (_familyToSolveIndex == _familiesCount || _familyToSolveIndex == 0)
            {
                _wordFamilies.Shuffle();
                _familyToSolveIndex = 0;
            }

            CurrentFamily.CorrectLetters.Shuffle();
            CurrentFamily.WrongLetters.Shuffle();

            _correctLetterIndex = 0;

            LoadLetterSet(rightLetterFirst);
        }

        private void LoadLetterSet(bool rightLetterFirst = false)
        {
            Family = CurrentFamily.FamilySuffix;
            CorrectLetter = CurrentFamily.CorrectLetters[_correctLetterIndex];

            var letters = new[]
                          {CorrectLetter, CurrentFamily.WrongLetters[0], CurrentFamily.WrongLetters[1], CurrentFamily.WrongLetters[2]};

            // When rightLetterFirst is set, the correct letter stays at index 0.
            if (!rightLetterFirst)
            {
                letters.Shuffle();
            }

            Letters = letters;
        }
    }
}
