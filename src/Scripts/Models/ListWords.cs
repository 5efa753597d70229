/*
 * Holds the fixed word content for several reading mini-games as static collections, built once by
 * static initializers and handed out by reference. Three-letter word lists feed the blending and
 * baseball rounds, and named animals feed the skate game. Letter cubes spell target words one
 * position at a time. Word families pair correct and distractor onsets with an ending, and rocket
 * rounds group onset-and-ending pairs. Each getter returns the same instance every time, so a
 * caller that edits a returned list or array changes it for every later caller.
 */
using System.Collections.Generic;
using Assets.Classes.Models.TryReading;
using Assets.Models;
using Assets.Scripts.Models.MagicForest;
using Assets.Scripts.Models.Rocket;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// The class is static, so it cannot be instantiated and all data is reached through its static
    /// members. readonly on the fields stops them being reassigned, but it does not stop changes to
    /// the contents of the lists and arrays they point to.
    /// </summary>
    public static class ListWords
    {
        /// <summary>
        /// Thirty-four consonant-vowel-consonant words in alphabetical order, which
        /// LearnToBlendWordList returns. Every one of them is also written out in
        /// BaseballTasksList, so removing or adding a word here leaves that list unchanged.
        /// </summary>
        private static readonly List<string> LearnToBlendList = new List<string>
        {
            "bed",
            "box",
            "bug",
            "bus",
            "can",
            "cat",
            "cup",
            "fan",
            "fig",
            "fix",
            "hat",
            "hen",
            "jam",
            "jet",
            "lid",
            "log",
            "man",
            "map",
            "men",
            "mom",
            "mop",
            "net",
            "nut",
            "pan",
            "pen",
            "pin",
            "pot",
            "rat",
            "rug",
            "six",
            "sun",
            "ten",
            "van",
            "web"
        };

        /// <summary>
        /// Returns LearnToBlendList itself, not a copy, so callers see its exact order and count.
        /// For example, index 0 is "bed" and Count is 34.
        /// </summary>
        public static List<string> LearnToBlendWordList
        {
            get { return LearnToBlendList; }
        }

        /// <summary>
        /// Returns AnimalsFull by reference. The property is declared above the field, which is
        /// legal because the getter body only runs when read, after the static initializers have
        /// filled the field.
        /// </summary>
        public static List<SkateAnimal> Animals
        {
            get { return AnimalsFull; }
        }
        /// <summary>
        /// Eleven SkateAnimal entries, each built from a three-letter animal name passed to its
        /// constructor. Three of the names, "cat", "hen" and "rat", are also in LearnToBlendList,
        /// and all eleven appear in BaseballTasksList. Callers see entries in declaration order,
        /// which places "elk" after "hen".
        /// </summary>
        private static readonly List<SkateAnimal> AnimalsFull = new List<SkateAnimal>
        {
            new SkateAnimal("ant"),
            new SkateAnimal("bat"),
            new SkateAnimal("cat"),
            new SkateAnimal("dog"),
            new SkateAnimal("fox"),
            new SkateAnimal("hen"),
            new SkateAnimal("elk"),
            new SkateAnimal("pig"),
            new SkateAnimal("ram"),
            new SkateAnimal("rat"),
            new SkateAnimal("yak")
        };
        /// <summary>
        /// Thirty-one tasks, each pairing a target Word of three or four letters with one
        /// MakeWordCube per letter, in letter order. In every entry the cube count equals the word
        /// length, and each cube's Answer is the letter of Word at the same index. Answer also
        /// appears on one of that cube's three faces: Left, Right or Back. The face that holds the
        /// answer changes from cube to cube, and a new task needs to follow the same layout to
        /// match the existing ones.
        /// </summary>
        private static readonly List<MakeWordTask> MakeWordTasksFull = new List<MakeWordTask>
        {
            new MakeWordTask
            {
                // "hand" has four letters, so four cubes follow. Reading their Answer values in
                // order gives h, a, n, d, which spells the word.
                Word = "hand",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // First cube of "hand" has faces p, h, n, and its Answer 'h' sits on
                        // Right. The next three cubes hold their answers on Back ('a'), Right
                        // ('n') and Back ('d').
                        Left = 'p',    
                        Right = 'h',
                        Back = 'n',
                        Answer = 'h'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'n',
                        Back = 'd',
                        Answer = 'n'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'd',
                        Answer = 'd'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "crab",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "crab", the answers sit on Right ('c'), Right ('r'), Left ('a') and
                        // Back ('b'). The third and fourth initializers end with a trailing comma
                        // after Answer, which C# accepts in object initializers.
                        Left = 'k',
                        Right = 'c',
                        Back = 'n',
                        Answer = 'c'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'r',
                        Back = 'a',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 'n',
                        Back = 'd',
                        Answer = 'a',
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'b',
                        Answer = 'b',
                   }
                }
            },
            new MakeWordTask
            {
                Word = "bag",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // "bag" uses three cubes, with 'b' on Left, 'a' on Back and 'g' on Right.
                        // Its second cube has the same faces o, e, a as the second cube of "hand".
                        Left = 'b',
                        Right = 't',
                        Back = 'n',
                        Answer = 'b'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'g',
                        Back = 'd',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "sled",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "sled", the answers sit on Right ('s'), Right ('l'), Right ('e') and
                        // Back ('d'). The last cube has faces t, l, d, the same as the last cube
                        // of "hand" and of "sand".
                        Left = 'd',
                        Right = 's',
                        Back = 'n',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'l',
                        Back = 'a',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'e',
                        Back = 'd',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'd',
                        Answer = 'd'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "vest",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "vest", the answers sit on Left ('v'), Left ('e'), Right ('s') and
                        // Left ('t'). With three of four answers on Left, the face position does
                        // not follow a fixed pattern across a word.
                        Left = 'v',
                        Right = 't',
                        Back = 'n',
                        Answer = 'v'
                   },
                   new MakeWordCube
                   {
                        Left = 'e',
                        Right = 'r',
                        Back = 'a',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 's',
                        Back = 'd',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'b',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "melt",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "melt", the answers sit on Right ('m'), Right ('e'), Left ('l') and
                        // Back ('t'). The last cube's faces j, g, t match the last cube of "gift".
                        Left = 'b',
                        Right = 'm',
                        Back = 'n',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 'l',
                        Right = 'g',
                        Back = 'd',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'j',
                        Right = 'g',
                        Back = 't',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "leg",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "leg", the answers sit on Left ('l'), Right ('e') and Left ('g').
                        // The second cube repeats the faces o, e, a seen in several other tasks.
                        Left = 'l',
                        Right = 't',
                        Back = 'n',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 'g',
                        Right = 'n',
                        Back = 'd',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "crib",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "crib", the answers sit on Left ('c'), Back ('r'), Right ('i') and
                        // Back ('b'). The second cube has faces o, l, r, the same as the second
                        // cube of "top".
                        Left = 'c',
                        Right = 't',
                        Back = 'n',
                        Answer = 'c'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'l',
                        Back = 'r',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'i',
                        Back = 'd',
                        Answer = 'i'
                   },
                   new MakeWordCube
                   {
                        Left = 'k',
                        Right = 'l',
                        Back = 'b',
                        Answer = 'b'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "grin",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "grin", the answers sit on Back ('g'), Right ('r'), Right ('i') and
                        // Left ('n'). Only six of the thirty-one tasks put the first answer on
                        // Back, and this is one of them.
                        Left = 'v',
                        Right = 't',
                        Back = 'g',
                        Answer = 'g'
                   },
                   new MakeWordCube
                   {
                        Left = 'e',
                        Right = 'r',
                        Back = 'a',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 'i',
                        Back = 'd',
                        Answer = 'i'
                   },
                   new MakeWordCube
                   {
                        Left = 'n',
                        Right = 'l',
                        Back = 'b',
                        Answer = 'n'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "gift",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "gift", the answers sit on Right ('g'), Right ('i'), Left ('f') and
                        // Back ('t'). The first and third cubes both show 'g' on Right, but only
                        // the first cube's Answer is 'g'.
                        Left = 'b',
                        Right = 'g',
                        Back = 'n',
                        Answer = 'g'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'i',
                        Back = 'a',
                        Answer = 'i'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 'g',
                        Back = 'd',
                        Answer = 'f'
                   },
                   new MakeWordCube
                   {
                        Left = 'j',
                        Right = 'g',
                        Back = 't',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "stop",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "stop", 's' is on Left and 't', 'o' and 'p' are all on Back. The
                        // second cube also shows 'o' on Left, the letter the third cube needs, so
                        // a cube can carry a letter belonging to another position.
                        Left = 's',
                        Right = 't',
                        Back = 'n',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 't',
                        Answer = 't'
                   },
                   new MakeWordCube
                   {
                        Left = 'm',
                        Right = 'n',
                        Back = 'o',
                        Answer = 'o'
                   },
                   new MakeWordCube
                   {
                        Left = 'g',
                        Right = 'y',
                        Back = 'p',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "top",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "top", the answers sit on Right ('t'), Left ('o') and Right ('p'),
                        // one cube per letter of the three-letter word.
                        Left = 'c',
                        Right = 't',
                        Back = 'n',
                        Answer = 't'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'l',
                        Back = 'r',
                        Answer = 'o'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'p',
                        Back = 'd',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "drum",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "drum", the answers sit on Left ('d'), Left ('r'), Right ('u') and
                        // Back ('m'). The third cube's Back 'd' repeats the first letter of the
                        // word.
                        Left = 'd',
                        Right = 'f',
                        Back = 'g',
                        Answer = 'd'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'p',
                        Back = 'a',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 'u',
                        Back = 'd',
                        Answer = 'u'
                   },
                   new MakeWordCube
                   {
                        Left = 'n',
                        Right = 'l',
                        Back = 'm',
                        Answer = 'm'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "jump",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "jump", the answers sit on Left ('j'), Right ('u'), Right ('m') and
                        // Right ('p'). 'j' is on Left of both the first and last cube, but only
                        // the first cube's Answer is 'j'.
                        Left = 'j',
                        Right = 'g',
                        Back = 'f',
                        Answer = 'j'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'u',
                        Back = 'a',
                        Answer = 'u'
                   },
                   new MakeWordCube
                   {
                        Left = 'c',
                        Right = 'm',
                        Back = 'd',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'j',
                        Right = 'p',
                        Back = 't',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "mug",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "mug", the answers sit on Back ('m'), Right ('u') and Left ('g').
                        // The second cube's faces o, u, t are the same as the second cube of
                        // "hut".
                        Left = 's',
                        Right = 't',
                        Back = 'm',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'u',
                        Back = 't',
                        Answer = 'u'
                   },
                   new MakeWordCube
                   {
                        Left = 'g',
                        Right = 'n',
                        Back = 'w',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "hut",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "hut", the answers sit on Left ('h'), Right ('u') and Left ('t').
                        // The first cube also shows 't' on Right, the word's last letter.
                        Left = 'h',
                        Right = 't',
                        Back = 'm',
                        Answer = 'h'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'u',
                        Back = 't',
                        Answer = 'u'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'n',
                        Back = 'w',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "log",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "log", the answers sit on Right ('l'), Right ('o') and Back ('g').
                        // The third cube shows 'l' on Left, the word's first letter.
                        Left = 'y',
                        Right = 'l',
                        Back = 'b',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'u',
                        Right = 'o',
                        Back = 'i',
                        Answer = 'o'
                   },
                   new MakeWordCube
                   {
                        Left = 'l',
                        Right = 'j',
                        Back = 'g',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "man",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "man", the answers sit on Left ('m'), Back ('a') and Right ('n').
                        // The third cube's Back 'k' matches the first cube's Back.
                        Left = 'm',
                        Right = 'r',
                        Back = 'k',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'u',
                        Right = 'i',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 'n',
                        Back = 'k',
                        Answer = 'n'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "map",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "map", the answers sit on Back ('m'), Back ('a') and Left ('p'). The
                        // second cube again uses faces o, e, a.
                        Left = 'w',
                        Right = 'v',
                        Back = 'm',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'p',
                        Right = 'j',
                        Back = 'd',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "belt",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "belt", the answers sit on Back ('b'), Left ('e'), Right ('l') and
                        // Back ('t'). The third and fourth cubes both show 'f' on Left.
                        Left = 'v',
                        Right = 'p',
                        Back = 'b',
                        Answer = 'b'
                   },
                   new MakeWordCube
                   {
                        Left = 'e',
                        Right = 'i',
                        Back = 'u',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 'l',
                        Back = 'b',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 'm',
                        Back = 't',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "desk",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "desk", the answers sit on Left ('d'), Right ('e'), Back ('s') and
                        // Back ('k'). The first cube also shows 'k' on Right, the word's last
                        // letter.
                        Left = 'd',
                        Right = 'k',
                        Back = 'b',
                        Answer = 'd'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 'e',
                        Back = 'u',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'g',
                        Back = 's',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 'w',
                        Right = 'm',
                        Back = 'k',
                        Answer = 'k'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "drop",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "drop", the answers sit on Back ('d'), Left ('r'), Back ('o') and
                        // Right ('p'). Both the first and last cubes show 'k'.
                        Left = 'b',
                        Right = 'k',
                        Back = 'd',
                        Answer = 'd'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'g',
                        Back = 's',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'a',
                        Right = 'e',
                        Back = 'o',
                        Answer = 'o'
                   },
                   new MakeWordCube
                   {
                        Left = 'q',
                        Right = 'p',
                        Back = 'k',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "flag",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "flag", the answers sit on Left ('f'), Back ('l'), Back ('a') and
                        // Left ('g'). The second cube shows both 'r' and 'l', and the third
                        // repeats faces o, e, a.
                        Left = 'f',
                        Right = 'k',
                        Back = 't',
                        Answer = 'f'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'g',
                        Back = 'l',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'g',
                        Right = 'p',
                        Back = 'k',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "frog",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "frog", the answers sit on Right ('f'), Right ('r'), Left ('o') and
                        // Back ('g'). The second cube again shows both 'r' and 'l', as in "flag",
                        // but here 'r' is the Answer.
                        Left = 'j',
                        Right = 'f',
                        Back = 'k',
                        Answer = 'f'
                   },
                   new MakeWordCube
                   {
                        Left = 'c',
                        Right = 'r',
                        Back = 'l',
                        Answer = 'r'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'o'
                   },
                   new MakeWordCube
                   {
                        Left = 'q',
                        Right = 'p',
                        Back = 'g',
                        Answer = 'g'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "lamp",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "lamp", the answers sit on Left ('l'), Back ('a'), Left ('m') and
                        // Back ('p'). The third cube also shows 'l' on Back, and the fourth shows
                        // 'm' on Right.
                        Left = 'l',
                        Right = 'n',
                        Back = 'h',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'm',
                        Right = 'g',
                        Back = 'l',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'd',
                        Right = 'm',
                        Back = 'p',
                        Answer = 'p'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "mask",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "mask", the answers sit on Right ('m'), Back ('a'), Right ('s') and
                        // Back ('k'). The third cube has faces m, s, l.
                        Left = 'l',
                        Right = 'm',
                        Back = 'n',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'u',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'm',
                        Right = 's',
                        Back = 'l',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 't',
                        Back = 'k',
                        Answer = 'k'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "milk",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "milk", the answers sit on Left ('m'), Right ('i'), Back ('l') and
                        // Right ('k'). The third cube has the same faces m, s, l as the third cube
                        // of "mask", but here its Answer is 'l' rather than 's'.
                        Left = 'm',
                        Right = 'h',
                        Back = 'n',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'i',
                        Back = 'e',
                        Answer = 'i'
                   },
                   new MakeWordCube
                   {
                        Left = 'm',
                        Right = 's',
                        Back = 'l',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 'k',
                        Back = 'v',
                        Answer = 'k'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "mint",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "mint", the answers sit on Right ('m'), Back ('i'), Back ('n') and
                        // Right ('t'). The third cube has faces m, s, n.
                        Left = 's',
                        Right = 'm',
                        Back = 'n',
                        Answer = 'm'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'a',
                        Back = 'i',
                        Answer = 'i'
                   },
                   new MakeWordCube
                   {
                        Left = 'm',
                        Right = 's',
                        Back = 'n',
                        Answer = 'n'
                   },
                   new MakeWordCube
                   {
                        Left = 'f',
                        Right = 't',
                        Back = 'v',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "nest",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "nest", the answers sit on Back ('n'), Right ('e'), Right ('s') and
                        // Left ('t'). The first cube's faces s, t, n hold three of the word's four
                        // letters, though only 'n' is its Answer.
                        Left = 's',
                        Right = 't',
                        Back = 'n',
                        Answer = 'n'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'i',
                        Answer = 'e'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 's',
                        Back = 'n',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'p',
                        Answer = 't'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "plum",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "plum", the answers sit on Right ('p'), Back ('l'), Left ('u') and
                        // Back ('m').
                        Left = 'g',
                        Right = 'p',
                        Back = 'k',
                        Answer = 'p'
                   },
                   new MakeWordCube
                   {
                        Left = 'c',
                        Right = 'b',
                        Back = 'l',
                        Answer = 'l'
                   },
                   new MakeWordCube
                   {
                        Left = 'u',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'u'
                   },
                   new MakeWordCube
                   {
                        Left = 'h',
                        Right = 's',
                        Back = 'm',
                        Answer = 'm'
                   }
                }
            },
            new MakeWordTask
            {
                Word = "sand",
                Cubes = new List<MakeWordCube>
                {
                   new MakeWordCube
                   {
                        // For "sand", the answers sit on Left ('s'), Back ('a'), Right ('n') and
                        // Back ('d'). Its last three cubes match those of "hand" face for face, so
                        // the two tasks differ only in the first cube. This last entry is the task
                        // at index 30.
                        Left = 's',
                        Right = 't',
                        Back = 'n',
                        Answer = 's'
                   },
                   new MakeWordCube
                   {
                        Left = 'o',
                        Right = 'e',
                        Back = 'a',
                        Answer = 'a'
                   },
                   new MakeWordCube
                   {
                        Left = 'r',
                        Right = 'n',
                        Back = 'd',
                        Answer = 'n'
                   },
                   new MakeWordCube
                   {
                        Left = 't',
                        Right = 'l',
                        Back = 'd',
                        Answer = 'd'
                   }
                }
            }
        };

        /// <summary>
        /// Returns the shared list of 31 tasks in declaration order. For example, index 0 is "hand"
        /// and index 30 is "sand".
        /// </summary>
        public static List<MakeWordTask> MakeWordTasks
        {
            get { return MakeWordTasksFull; }
        }

        /// <summary>
        /// Twelve word families, each with an ending in FamilySuffix, exactly four CorrectLetters,
        /// and a WrongLetters array of 8 to 13 entries. Entries are strings rather than chars
        /// because many onsets have two letters, such as "gl" or "st". In every family here, no
        /// string appears in both CorrectLetters and WrongLetters.
        /// </summary>
        private static readonly WordFamily[] MagicForestTasksList = new[]
        {
            new WordFamily
            {
                // Each correct onset joined to the suffix spells a word: "b" + "ad" gives "bad"
                // and "gl" + "ad" gives "glad". Suffixes may be two or three letters, as with
                // "est" further down.
                FamilySuffix = "ad",
                CorrectLetters = new[] { "b", "d", "gl", "s" },
                WrongLetters = new[] { "c", "g", "j", "kn", "v", "x", "z", "tr", "st" }
            },
            new WordFamily
            {
                FamilySuffix = "an",
                CorrectLetters = new[] { "c", "r", "p", "pl" },
                WrongLetters = new[] { "g", "h", "j", "k", "l", "n", "s", "x", "z", "gr", "dr" }
            },
            new WordFamily
            {
                FamilySuffix = "ap",
                CorrectLetters = new[] { "sn", "n", "t", "tr" },
                WrongLetters = new[] { "b", "f", "h", "k", "p", "v", "w", "x" }
            },
            new WordFamily
            {
                FamilySuffix = "at",
                CorrectLetters = new[] { "fl", "s", "f", "m" },
                WrongLetters = new[] { "d", "g", "j", "k", "l", "t", "w", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "ar",
                CorrectLetters = new[] { "j", "st", "f", "c" },
                WrongLetters = new[] { "d", "g", "h", "k", "l", "m", "n", "r", "s", "v", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "en",
                CorrectLetters = new[] { "d", "p", "t", "m" },
                WrongLetters = new[] { "b", "c", "f", "g", "j", "k", "l", "n", "r", "s", "v", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "est",
                CorrectLetters = new[] { "b", "n", "r", "v" },
                WrongLetters = new[] { "c", "d", "g", "h", "k", "m", "s", "x" }
            },
            new WordFamily
            {
                FamilySuffix = "it",
                CorrectLetters = new[] { "f", "h", "s", "sp" },
                WrongLetters = new[] { "c", "d", "g", "r", "v", "x", "fr", "dr" }
            },
            new WordFamily
            {
                FamilySuffix = "og",
                CorrectLetters = new[] { "f", "fr", "j", "l" },
                WrongLetters = new[] { "c", "g", "k", "m", "n", "r", "s", "t", "v", "w", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "op",
                CorrectLetters = new[] { "p", "t", "dr", "st" },
                WrongLetters = new[] { "d", "f", "g", "j", "k", "l", "n", "r", "s", "v", "w", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "ot",
                CorrectLetters = new[] { "d", "h", "g", "sp" },
                WrongLetters = new[] { "b", "f", "k", "m", "s", "v", "w", "x", "z" }
            },
            new WordFamily
            {
                FamilySuffix = "ug",
                CorrectLetters = new[] { "b", "h", "pl", "r" },
                WrongLetters = new[] { "c", "f", "g", "k", "n", "s", "v", "w", "x", "z", "fl", "st" }
            },
        };

        /// <summary>
        /// Returns the array itself, of length 12. A caller that replaces an element changes the
        /// family every later reader sees.
        /// </summary>
        public static WordFamily[] MagicForestTasks
        {
            get { return MagicForestTasksList; }
        }

        /// <summary>
        /// Forty-eight three-letter words, with no word repeated, laid out in groups of five and a
        /// final group of three. It holds all 34 words of LearnToBlendList and all eleven animal
        /// names of AnimalsFull; since "cat", "hen" and "rat" are in both, that makes 42 words. Six
        /// more follow: "dad", "bag", "leg", "top", "mug" and "hut", and the last five of these are
        /// also MakeWordTask words.
        /// </summary>
        private static readonly List<string> BaseballTasksList = new List<string>
        {
            "hat",
            "pan",
            "can",
            "net",
            "jet",

            "men",
            "pen",
            "six",
            "fix",
            "lid",

            "mom",
            "bus",
            "bug",
            "elk",
            "dad",

            "bag",
            "leg",
            "top",
            "mug",
            "hut",

            "cat",
            "fan",
            "jam",
            "man",
            "map",

            "rat",
            "van",
            "bed",
            "hen",
            "ten",

            "web",
            "fig",
            "pin",
            "box",
            "log",

            "mop",
            "pot",
            "cup",
            "nut",
            "rug",

            "sun",
            "ant",
            "bat",
            "ram",
            "yak",

            "pig",
            "dog",
            "fox",
        };

        /// <summary>
        /// Returns the same 48-entry list each time. The blank lines in the initializer only group
        /// the source text; the list itself is flat, so "pan" is index 1 and "men" is index 5.
        /// </summary>
        public static List<string> BaseballTasks
        {
            get { return BaseballTasksList; }
        }

        /// <summary>
        /// Six rounds, each a list of four SuffixPrefixPair values. Unlike the other collections,
        /// this one is a public field with no getter, so callers read RocketTaskList directly;
        /// readonly only stops the field being reassigned. Within each round the four endings all
        /// differ, but pairs repeat across rounds: "gl" with "ad" is in rounds three and four, and
        /// "v" with "an" is in rounds one, five and six.
        /// </summary>
        public static readonly List<List<SuffixPrefixPair>> RocketTaskList = new List<List<SuffixPrefixPair>>
        {
            new List<SuffixPrefixPair>
            {
                // The first string holds the leading letters and the second an ending that also
                // appears as a MagicForest FamilySuffix; joined, they make "sad". The onset need
                // not appear in that family's CorrectLetters: "n" with "ot" in this round is not
                // among the correct letters for "ot".
                new SuffixPrefixPair("s", "ad"),
                new SuffixPrefixPair("st", "ar"),
                new SuffixPrefixPair("n", "ot"),
                new SuffixPrefixPair("v", "an")
            },
            new List<SuffixPrefixPair>
            {
                new SuffixPrefixPair("fr", "og"),
                new SuffixPrefixPair("r", "est"),
                new SuffixPrefixPair("dr", "op"),
                new SuffixPrefixPair("k", "it")
            },
            new List<SuffixPrefixPair>
            {
                new SuffixPrefixPair("n", "ap"),
                new SuffixPrefixPair("gl", "ad"),
                new SuffixPrefixPair("pl", "ug"),
                new SuffixPrefixPair("f", "at")
            },
            new List<SuffixPrefixPair>
            {
                new SuffixPrefixPair("gl", "ad"),
                new SuffixPrefixPair("v", "est"),
                new SuffixPrefixPair("k", "it"),
                new SuffixPrefixPair("c", "ar")
            },
            new List<SuffixPrefixPair>
            {
                new SuffixPrefixPair("fr", "og"),
                new SuffixPrefixPair("sn", "ap"),
                new SuffixPrefixPair("v", "an"),
                new SuffixPrefixPair("st", "ar"),
            },
            new List<SuffixPrefixPair>
            {
                new SuffixPrefixPair("z", "ap"),
                new SuffixPrefixPair("v", "an"),
                new SuffixPrefixPair("st", "op"),
                new SuffixPrefixPair("j", "ug")
            }
        };
    }
}
