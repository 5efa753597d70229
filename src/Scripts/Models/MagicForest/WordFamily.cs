/*
 * Data record: a word suffix with its correct and wrong first letters.
 */
namespace Assets.Scripts.Models.MagicForest
{
    public class WordFamily
    {
        public string FamilySuffix { get; set; }
        public string[] WrongLetters { get; set; }
        public string[] CorrectLetters { get; set; }
    }
}
