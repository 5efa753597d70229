/*
 * Picks the words for baseball rounds. GenerateWordTask chooses the next right word from a
 * shuffled list and keeps the rest as wrong words. GetWord then returns zero to three random wrong
 * words before each right word, so GenerateWordTask must run before GetWord.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.StandardClassesExtended;

namespace Assets.Scripts.Models.Baseball
{
    public class BaseballDataManager
    {
        private readonly List<string> _allWords = ListWords.BaseballTasks;

        private readonly int _wordsCount;

        private int _rightWordIndex = -1;

        private int _wrongWordInLoopIndex;
        private int _wrongWordsInLoopCount;

        private readonly Random _random;

        public string RightWord { get; private set; }

        private List<string> WrongWords { get; set; }

        public BaseballDataManager()
        {
            _allWords.Shuffle();
            _wordsCount = _allWords.Count;

            _random = new Random();
        }

        public string GetWord()
        {
            _wrongWordInLoopIndex++;
            // With a loop count of 2, calls return wrong, wrong, then the right word, and a new
            // loop starts; a count of 0 makes the very next call return the right word.
            if (_wrongWordInLoopIndex >= _wrongWordsInLoopCount + 1)
            {
                RestartRightAndWrongLoop();
                return RightWord;
            }

            return GetRandomWrongWord();
        }

        private void RestartRightAndWrongLoop()
        {
            _wrongWordsInLoopCount = GetWrongWordsCountInLoop(0, 3);
            _wrongWordInLoopIndex = 0;
        }

        private int GetWrongWordsCountInLoop(int minValue, int maxValue)
        {
            //Max is exclusive.
            return _random.Next(minValue, maxValue + 1);
        }

        private string GetRandomWrongWord()
        {
            return WrongWords[_random.Next(WrongWords.Count)];
        }

        public void GenerateWordTask()
        {
            // Once every word has been the right word, the list is reshuffled and the cycle starts
            // again.
            _rightWordIndex++;
            if (_rightWordIndex >= _wordsCount)
            {
                _rightWordIndex = 0;
                _allWords.Shuffle();
            }

            RightWord = _allWords[_rightWordIndex];

            WrongWords = new List<string>(_allWords);
            WrongWords.Remove(RightWord);

            RestartRightAndWrongLoop();
        }
    }
}
