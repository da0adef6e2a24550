/*
 * Builds the letter grids for word-search levels. The constructor groups the dictionary by word
 * length and skips words containing q. CreateGameField makes 300 layers, each a size×size grid
 * with one random word laid in one direction, and shuffles them. It then fills the gaps from the
 * last layer forward: the last layer gets random letters drawn from its own word, and each earlier
 * layer takes the next layer's letters wherever its own word left a cell empty. CreateTutorial
 * does the same with two fixed layers of localized words.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class WordPlacer {
    
    public const int TUTORIAL_WORDS_COUNT = 5;
    public const int FIRST_LEVEL_WITH_BACKWARD_WORDS = 5;
	private const int NUMBER_OF_GAME_FIELD_LAYERS = 300;

    
    private const int MIN_WORD_LENGTH = 3;
    
    private const String TAG = "WordPlacer";
    
    /// <summary>
    /// Maps each word length to all accepted words of that length. createField looks lengths up
    /// here directly, so every length it can pick, from 3 up to the grid size, needs at least one
    /// word.
    /// </summary>
    private Dictionary<int, List<String>> sortedDictionary;
    
    private Dictionary<Direction, int> wordCountByDirection; 
    
    private enum Direction { LEFT, RIGHT, UP, DOWN };
    
    private class TutorialWord {
        public String word;
        public Vector2 start;
        public TutorialWord(String word, Vector2 start) {
            this.word = word;
            this.start = start;
        }
    }
    
    private class DirectionChoice {
        public int blockSize;
        public Direction direction;
        public DirectionChoice(int blockSize, Direction direction) {
            this.blockSize = blockSize;
            this.direction = direction;
        }
    }

    public WordPlacer(List<String> dictionary) {
        sortedDictionary = createSortedWordsByLength(dictionary);
        wordCountByDirection = new Dictionary<Direction, int>();
        wordCountByDirection.Add(Direction.LEFT, 0);
        wordCountByDirection.Add(Direction.RIGHT, 0);
        wordCountByDirection.Add(Direction.UP, 0);
        wordCountByDirection.Add(Direction.DOWN, 0);
    }
    
    private bool IsWordOK(String s) {
        return !s.Contains("q") && !s.Contains("Q");
    }
    
    private Dictionary<int, List<String>> createSortedWordsByLength(List<String> dictionary) {
        Dictionary<int, List<String>> sortedDictionary = new Dictionary<int, List<String>>();
    
        foreach(String s in dictionary) {

            if (!IsWordOK(s)) {
                continue;
            }

            int length = s.Length;
            List<String> sameLength = sortedDictionary.ContainsKey(length)
                    ? sortedDictionary[length] : null;
            if (sameLength == null) {
                sameLength = new List<String>();
                sortedDictionary.Add(length, sameLength);
            }
            sameLength.Add(s);
        }
        
        foreach(int length in sortedDictionary.Keys) {
            Log("Length: " + length + ", words: " + sortedDictionary[length].Count);
        }
        
        return sortedDictionary;
    }
    
    /// <summary>
    /// Writes word into letters, which is indexed [y][x], and returns the cells it used in the
    /// order of the word's letters, so entry 0 is where word[0] lies. The inversed flag and the
    /// mirrored trueIndex terms reverse the written order and the index order together. Example for
    /// RIGHT, inversed, startX 0 and a three-letter word: x 0, 1, 2 receive word[2], word[1],
    /// word[0], and the positions come out as x 2, 1, 0.
    /// </summary>
    private List<Vector2> fill(char[][] letters, int startX, int startY,
            Direction direction, bool inversed, char[] word) {
        List<Vector2> wordPosition = new List<Vector2>();
        
        int i = 0;
        switch(direction) {
        case Direction.RIGHT:
            for (int row = startX; row < startX + word.Length; row++) { 
                char letter = word[inversed ? word.Length - i - 1 : i];
                i++;
                letters[startY][row] = letter;
                int trueIndex = inversed ? 2 * startX + word.Length - row - 1 : row;
                wordPosition.Add(new Vector2(trueIndex, startY));
            }
            break;            
        case Direction.LEFT:
            // LEFT covers x from startX-len+1 up to startX; when inversed, word[0] ends up at
            // startX and the word runs toward lower x.
            for (int row = startX - word.Length + 1; row <= startX; row++) { 
                char letter = word[inversed ? word.Length - i - 1 : i];
                i++;
                letters[startY][row] = letter;
                int trueIndex = inversed ? 2 * startX - word.Length - row + 1 : row;
                wordPosition.Add(new Vector2(trueIndex, startY));
            }
            break;
        case Direction.UP :
            // UP covers y from startY-len+1 up to startY; when inversed, word[0] sits at the
            // lowest y; when not inversed, it sits at startY.
            for (int column = startY - word.Length + 1; column <= startY; column++) { 
                char letter = word[inversed ? i : word.Length - i - 1];
                i++;
                letters[column][startX] = letter;
                int trueIndex = inversed ? column : 2 * startY - word.Length - column + 1;
                wordPosition.Add(new Vector2(startX, trueIndex));
            }
            break;
        case Direction.DOWN:
            // DOWN covers y from startY to startY+len-1; when not inversed, word[0] sits at the
            // highest y, so with startY 3 a four-letter word has word[0] at y 6 and its positions
            // run 6, 5, 4, 3.
            for (int column = startY; column < startY + word.Length; column++) { 
                char letter = word[inversed ? i : word.Length - i - 1];
                i++;
                letters[column][startX] = letter;
                int trueIndex = inversed ? column : 2 * startY + word.Length - column - 1;
                wordPosition.Add(new Vector2(startX, trueIndex));
            }
            break;
        }
        return wordPosition;
    }
    
    private void Log(String text) {
    }
    
    public List<WordPlacerResult> CreateGameField(int size, int levelNumber) {
        List<WordPlacerResult> results = new List<WordPlacerResult>();
                
        Direction[] backwardDirections = new Direction[] { 
			Direction.RIGHT, Direction.UP, Direction.LEFT, Direction.DOWN
        };
        
        Direction[] forwardDirections = new Direction[] { 
			Direction.RIGHT, Direction.DOWN
        }; 
        
        Direction[] directions;
        // Below this level, layers alternate RIGHT and DOWN, 150 each; from this level on they
        // cycle RIGHT, UP, LEFT, DOWN, 75 each.
        if (levelNumber >= FIRST_LEVEL_WITH_BACKWARD_WORDS) {
            directions = backwardDirections;
        } else {
            directions = forwardDirections;
        }
              
        int directionIndex = 0;
		int fieldsCount = NUMBER_OF_GAME_FIELD_LAYERS;

        for (int i = 0; i < fieldsCount; i++) {
            Direction nextDirection = directions[directionIndex];
            directionIndex = (directionIndex + 1) % directions.Length;
 
            WordPlacerResult result = createField(size, nextDirection);
            results.Add(result);
        }
        
        // Shuffling breaks up the fixed direction cycle before the layers are merged.
        Shuffle(results);
        
        // On exactly this level, the first layer is replaced by a LEFT word that fills a whole
        // row, with length equal to size.
        if (levelNumber == FIRST_LEVEL_WITH_BACKWARD_WORDS) {
            WordPlacerResult firstResult = createField(size, true, Direction.LEFT);
            results[0] = firstResult;
        }
           
        // With three layers, layer 2 is completed with random letters, layer 1 takes layer 2's
        // letters in its empty cells, and layer 0 takes layer 1's. Layer 0 therefore shows its own
        // word on top of the letters left over from the layers after it.
        WordPlacerResult baseLayer = results[results.Count - 1];
        FillEmptyPositions(baseLayer.letters, baseLayer.words);
          
        for (int i = results.Count - 1; i > 0; i--) {
            WordPlacerResult from = results[i];
            WordPlacerResult to = results[i - 1];
            merge(from.letters, to.letters);
            FillEmptyPositions(to.letters, to.words);
        }
        
        return results;
    }
    
    private WordPlacerResult createField(int size, Direction direction) {
        return createField(size, false, direction);
    }
    
    /// <summary>
    /// exact pins the word to the grid edge and makes it fill the whole line from there; otherwise
    /// the start is random and the length is random between 3 and the room left.
    /// </summary>
    private WordPlacerResult createField(int size, bool exact, Direction direction) {
        char[][] letters = new char[size][];
        for (int i = 0; i < size; i++) {
            letters[i] = new char[size];
        }
        
        List<String> words = new List<String>();
        Dictionary<String, List<Vector2>> wordPosition = new Dictionary<String, List<Vector2>>();
        
        int startX = 0;
        int startY = 0;
        DirectionChoice directionChoice = null;
        switch(direction) {
            case Direction.LEFT:
                // LEFT starts at x 2 or more and RIGHT at x size-4 or less, so at least 3 cells
                // remain in the chosen direction; the block size is that room, counting the start
                // cell.
                startX = exact ? size - 1 : UnityEngine.Random.Range(2, size);
                startY = UnityEngine.Random.Range(0, size);
                directionChoice = new DirectionChoice(startX + 1, Direction.LEFT);
                break;
            case Direction.RIGHT:
                startX = exact ? 0 : UnityEngine.Random.Range(0, size - 3);
                startY = UnityEngine.Random.Range(0, size);
                directionChoice = new DirectionChoice(size - startX, Direction.RIGHT);
                break;
            case Direction.UP:
                startX = UnityEngine.Random.Range(0, size);
                startY = exact ? size - 1 : UnityEngine.Random.Range(2, size);
                directionChoice = new DirectionChoice(startY + 1, Direction.UP);
                break;
            case Direction.DOWN:
                startX = UnityEngine.Random.Range(0, size);
                startY = exact ? 0 : UnityEngine.Random.Range(0, size - 3);
                directionChoice = new DirectionChoice(size - startY, Direction.DOWN);
                break;
        }
        Log("desired direction " + directionChoice.direction + ", block size "
				+ directionChoice.blockSize);
        // Example: size 8, RIGHT, startX 2 gives room 6, so the length is drawn from 3 to 6,
        // because the upper bound of integer Random.Range is exclusive.
        int blockSize = UnityEngine.Random.Range(exact ? directionChoice.blockSize : MIN_WORD_LENGTH,
				directionChoice.blockSize + 1);
        Log("block shortened to " + blockSize);
        List<String> dictionaryWords = sortedDictionary[blockSize];
        int rndWordIndex = UnityEngine.Random.Range(0, dictionaryWords.Count);
        String word = dictionaryWords[rndWordIndex];
       
        // With these flags, LEFT and RIGHT words have word[0] at startX, an UP word ends at
        // startY, and a DOWN word starts at startY+len-1 and ends at startY.
        bool inversed = direction == Direction.LEFT || direction == Direction.UP;
        List<Vector2> thisWordPosition = fill(letters, startX, startY, directionChoice.direction, 
			inversed, word.ToCharArray());
        wordPosition.Add(word, thisWordPosition);
        
        words.Add(word);
        WordPlacerResult result = new WordPlacerResult {
                letters = letters,
                words = words,
                wordPosition = wordPosition 
            };
        return result;
    }
    
    /// <summary>
    /// Layer 0 holds the three across words and layer 1 the two down words. Layer 1 is filled with
    /// random letters from its own words, and layer 0 then takes layer 1's letters in its empty
    /// cells.
    /// </summary>
    public List<WordPlacerResult> CreateTutorial(int size) {
        List<WordPlacerResult> results = new List<WordPlacerResult>();
    
        WordPlacerResult horLayer = CreateTutorialHorizontalLayer(size);
        results.Add(horLayer);
        WordPlacerResult vertLayer = CreateTutorialVerticalLayer(size);
        results.Add(vertLayer);     
        
        
        WordPlacerResult baseLayer = results[results.Count - 1];
        FillEmptyPositions(baseLayer.letters, baseLayer.words);
          
        for (int i = results.Count - 1; i > 0; i--) {
            WordPlacerResult from = results[i];
            WordPlacerResult to = results[i - 1];
            merge(from.letters, to.letters);
            FillEmptyPositions(to.letters, to.words);
        }
        
        return results;
    }
    
    private WordPlacerResult CreateTutorialVerticalLayer(int size) {
        char[][] letters = new char[size][];
        for (int i = 0; i < size; i++) {
            letters[i] = new char[size];
        }     
        
        List<TutorialWord> words = new List<TutorialWord>();
        String word4 = LanguageManager.Instance.GetTextValue("level1.word4");
        String word5 = LanguageManager.Instance.GetTextValue("level1.word5");
        words.Add(new TutorialWord(word4, new Vector2(3, 3)));
        // Vector2 holds (x, y): both down words cover y 3 upward, in columns 3 and 5.
        words.Add(new TutorialWord(word5, new Vector2(5, 3)));
        
        List<String> wordList = new List<String>();
        Dictionary<String, List<Vector2>> wordPosition = new Dictionary<String, List<Vector2>>();

        foreach(TutorialWord word in words) {
            List<Vector2> thisWordPosition = fill(letters, 
                    (int) word.start.x, (int) word.start.y,
					WordPlacer.Direction.DOWN, false, word.word.ToCharArray());
            // The words within one layer must differ from each other, because Dictionary.Add
            // throws on a repeated key.
            wordPosition.Add(word.word, thisWordPosition);
            wordList.Add(word.word);
        }

        return new WordPlacerResult {
                letters = letters,
                words = wordList,
                wordPosition = wordPosition 
            };
    }
    
    private WordPlacerResult CreateTutorialHorizontalLayer(int size) {
        char[][] letters = new char[size][];
        for (int i = 0; i < size; i++) {
            letters[i] = new char[size];
        }     
        
        List<TutorialWord> words = new List<TutorialWord>();
        String word1 = LanguageManager.Instance.GetTextValue("level1.word1");
        words.Add(new TutorialWord(word1, new Vector2(3, 6)));
        String word2 = LanguageManager.Instance.GetTextValue("level1.word2");
        words.Add(new TutorialWord(word2, new Vector2(3, 4)));
        String word3 = LanguageManager.Instance.GetTextValue("level1.word3");
        words.Add(new TutorialWord(word3, new Vector2(2, 2)));

        List<String> wordList = new List<String>();
        Dictionary<String, List<Vector2>> wordPosition = new Dictionary<String, List<Vector2>>();

        foreach(TutorialWord word in words) {
            List<Vector2> thisWordPosition = fill(letters, 
                    (int) word.start.x, (int) word.start.y,
					WordPlacer.Direction.RIGHT, false, word.word.ToCharArray());
            wordPosition.Add(word.word, thisWordPosition);
            wordList.Add(word.word);
        }

        return new WordPlacerResult {
                letters = letters,
                words = wordList,
                wordPosition = wordPosition 
            };
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each pass swaps a random element from the first n with
    /// position n-1, then shrinks n. Empty and one-item lists are left unchanged.
    /// </summary>
    public static void Shuffle<T>(IList<T> list) {
        int n = list.Count;
        while(n > 1) {
            int k = (UnityEngine.Random.Range(0, n)) % n;
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Returns each distinct character of the words once; the order follows HashSet enumeration,
    /// and upper and lower case count as different letters.
    /// </summary>
    public char[] createAlphabet(List<String>[] lists) {
        HashSet<char> alphabetHash = new HashSet<char>(); 
        foreach(List<String> words in lists) {
            foreach(String s in words) {
                for (int i = 0; i < s.Length; i++) {
                    char c = s[i];
                    alphabetHash.Add(c);
                }
            }
        }
        char[] alphabet = new char[alphabetHash.Count];
        int index = 0;
        foreach(char c in alphabetHash) {
            alphabet[index++] = c;
        }
        return alphabet;
    }
    
    /// <summary>
    /// Cells still holding the default char 0 count as empty and get a random letter from the
    /// alphabet; filled cells are kept. Every row must be as long as the first row.
    /// </summary>
    public void FillEmptyPositions(char[][] letters, char[] alphabet) {
        for (int row = 0; row < letters[0].Length; row++) {
            for(int column = 0; column < letters.Length; column++) {
                if (letters[column][row] == 0) {
                    letters[column][row] = alphabet[UnityEngine.Random.Range(0, alphabet.Length)];
                }
            }
        }
    }
    
    public void FillEmptyPositions(char[][] letters, List<String> words) {
        char[] alphabet = createAlphabet(new List<String>[] { words });
        FillEmptyPositions(letters, alphabet);
    }
    
    /// <summary>
    /// Copies mergeFrom into mergeTo only where mergeTo is still 0, so mergeTo's own letters win;
    /// both grids must have the same dimensions.
    /// </summary>
    public void merge(char[][] mergeFrom, char[][] mergeTo) {
        for (int row = 0; row < mergeTo[0].Length; row++) {
            for (int column = 0; column < mergeTo.Length; column++) {
                if (mergeTo[column][row] == 0) {
                    mergeTo[column][row] = mergeFrom[column][row];
                }
            }
        }
    }
	
}
