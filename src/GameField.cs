/*
 * Runs a rows-by-columns letter grid on a UI panel: it lays out letter cells, turns a held pointer
 * into a straight horizontal or vertical selection, and plays the erase, lightning and bonus-score
 * animations when a word is cleared. Each frame, while input is enabled, Update calls
 * ProcessInput, which maps the pointer to a cell, builds the selected word with FindSelectionArgs
 * and reports it to wordSelectionListener; releasing the pointer or leaving the field goes through
 * ClearSelection. The letters array holds the characters and texts holds the matching LetterHolder
 * views, both indexed [row][column] with row 0 at the bottom. InitField must run before
 * SetGameFieldLetters, because it computes the cell size and creates the texts grid that the
 * latter fills. The animating flag is set by EraseWord and cleared by the erase coroutines, and it
 * blocks selection updates until the replacement letters are in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameField : MonoBehaviour
{
    public const float ERASE_START_DELAY_AFTER_WORD_NOT_FOUND = 1f;
    public Animator gameScrollAnimator;
    public LetterHolder letter;
    public Image selection;
    public float paddingLeft;
    public float paddingRight;
    public float paddingTop;
    public float paddingBottom;
    public Image lightningBlue;
    public Image lightningViolet;
    public Text bonusScoreText;
    public Game.WordSelectionListener wordSelectionListener;
    /// <summary>
    /// Bolt prefab chosen per found word in EraseWordDueFound; PlayLightningSound compares it with
    /// lightningViolet to pick the sound, so it must be set before a bolt coroutine starts.
    /// </summary>
    private Image lightning;
    /// <summary>
    /// Grid cells as (column, row), with (-1, -1) meaning no cell. currentCell is the last cell
    /// under the pointer, startCell is where the drag began, and endCell is the far end of the
    /// snapped straight line. For example, with start (1,1) and the pointer at (4,2), the drag
    /// snaps horizontal and endCell is (4,1).
    /// </summary>
    private Vector2 currentCell = new Vector2(-1f, -1f);
    private Vector2 startCell = new Vector2(-1f, -1f);
    private Vector2 endCell = new Vector2(-1f, -1f);
    /// <summary>
    /// Field size in local units, read in InitField; CalculateCellSize derives the cell size and
    /// font size from it.
    /// </summary>
    private float width;
    private float height;
    private float cellWidth;
    private float cellHeight;
    private int correctedFontSize;
    private int columns;
    private int rows;
    /// <summary>
    /// Characters, views and bonus flags all share the [row][column] indexing.
    /// </summary>
    private char[][] letters;
    private LetterHolder[][] texts;
    private bool[][] bonuses;
    private bool inputEnabled = true;
    /// <summary>
    /// Starts true so nothing is selected until a fresh press is seen. ClearSelection sets it
    /// again, so a drag that left the field cannot resume without a new press.
    /// </summary>
    private bool ignoreTillNextTouchDown = true;
    /// <summary>
    /// True from EraseWord until an erase coroutine finishes; while it is set, IsGameFieldReady
    /// returns false and UpdateSelectionRect ignores the pointer.
    /// </summary>
    private bool animating;
    /// <summary>
    /// True from a press until the pointer reaches a cell other than startCell; on release it
    /// decides whether OnClick is reported.
    /// </summary>
    private bool simpleClick;

    // delays
    private const float FIRST_LETTER_EXPLODE_DELAY = 0.8f;
    /// <summary>
    /// Letter i of an erased word explodes at FIRST_LETTER_EXPLODE_DELAY + i *
    /// LETTER_EXPLODE_INTERVAL plus 0.2 s, so a three-letter word explodes at 1.0, 1.1 and 1.2 s.
    /// </summary>
    private const float LETTER_EXPLODE_INTERVAL = 0.1f;

    /// <summary>
    /// Directions a drag can snap to; FindClosestLine picks one, and FindSelectionArgs builds a
    /// selection for the horizontal and vertical cases.
    /// </summary>
    private enum ClosestLine
    {
        VERTICAL,
        HORIZONTAL,
        DIAGONAL_DOWN_LEFT_TO_UP_RIGHT,
        DIAGONAL_UP_LEFT_TO_DOWN_RIGHT
    }

    /// <summary>
    /// Splits the area inside the paddings evenly into cells and scales the font so a letter fills
    /// one cell's height. A throwaway LetterHolder supplies the prefab's font size and letter
    /// height; with font 40, letter height 50 and cell height 100, the corrected size is round(40 /
    /// 50 * 100) = 80. rows and columns must already be set.
    /// </summary>
    private void CalculateCellSize()
    {
        LetterHolder letterHolder = Instantiate(letter, new Vector3(0f, 0f, 0f), Quaternion.identity) as LetterHolder;
        var initialFontSize = letterHolder.GetInitialFontSize();
        var letterLocalRect = letterHolder.GetLetterRectSize();
        var availableFieldWidth = width - paddingLeft - paddingRight;
        var availableFieldHeight = height - paddingTop - paddingBottom;

        // actual size of cell
        cellWidth = availableFieldWidth / columns;
        cellHeight = availableFieldHeight / rows;

        // delta between font size and letter local rect size
        // after find the local font size that will match the current cell size
        correctedFontSize = Mathf.RoundToInt((initialFontSize / letterLocalRect) * cellHeight);

        Destroy(letterHolder.gameObject);
    }

    /// <summary>
    /// Order matters: rows and columns are stored first because CalculateCellSize divides by them,
    /// and the cell and font sizes must exist before CreateLettersOnField places and sizes the
    /// cells.
    /// </summary>
    public void InitField(int rows, int columns)
    {
        var rectTransform = GetComponent<RectTransform>()   as RectTransform;
        width = rectTransform.rect.width;
        height = rectTransform.rect.height;
        Debug.Log("game field size: " + width + " x " + height );

        this.rows = rows;
        this.columns = columns;

        CalculateCellSize();
        CreateLettersOnField();
        Debug.Log("cell width = " + cellWidth + ", cell height = " + cellHeight + ", new font size will be " + correctedFontSize);
    }

    /// <summary>
    /// Takes column x and row y and swaps them into the [row][column] layout.
    /// </summary>
    public bool IsBonusLetter(int x, int y)
    {
        return bonuses[y][x];
    }

    public void LightBeamEffectOnLetter(Vector2 position)
    {
        LetterHolder holder = texts[(int)position.y][(int)position.x] as LetterHolder;
        holder.SetGlow(true);
    }

    public Vector3 GetLetterCoords(Vector2 position)
    {
        LetterHolder holder = texts[(int)position.y][(int)position.x] as LetterHolder;
        return holder.transform.position;
    }

    /// <summary>
    /// Hides the bonus text, sets it to "+" and the score, and places it half a cell right of and
    /// above the cell's local position, then starts the coroutine that fades it in after the first
    /// letter explodes.
    /// </summary>
    public void AnimateBonusScore(int wordLength, Vector2 position, float additionalScore)
    {
        var clearColor = bonusScoreText.color;
        clearColor.a = 0f;
        bonusScoreText.color = clearColor;
        bonusScoreText.text = "+" + additionalScore;

        LetterHolder holder = texts[(int)position.y][(int)position.x] as LetterHolder;
        RectTransform holderTransform = holder.GetComponent<RectTransform>() as RectTransform;
        var bonusScoreTextPos = holder.transform.localPosition;
        bonusScoreTextPos.x += cellWidth / 2f;
        bonusScoreTextPos.y += cellHeight / 2f;
        
        bonusScoreText.rectTransform.localPosition = bonusScoreTextPos;
        StartCoroutine(AnimateBonusScoreAfterDelay(wordLength));
    }

    /// <summary>
    /// Waits FIRST_LETTER_EXPLODE_DELAY, then fades alpha from 0 to 1 over 0.6 s and back to 0 over
    /// another 0.6 s, stepping each frame by Time.time, so the score shows from about 0.8 to 2.0 s
    /// after the call.
    /// </summary>
    IEnumerator AnimateBonusScoreAfterDelay(int wordLength)
    {
        // wait for first letter explode
        float delay = FIRST_LETTER_EXPLODE_DELAY;
        yield return new WaitForSeconds(delay);

        // animate bonus score
        var color = bonusScoreText.color;
        float animationDuration = 0.6f;
        float elapsed = 0f;
        float start = Time.time;
        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            float progress = elapsed / animationDuration;
            color.a = progress;
            bonusScoreText.color = color;
            yield return new WaitForEndOfFrame();
        }

        animationDuration = 0.6f;
        elapsed = 0f;
        start = Time.time;
        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            float progress = elapsed / animationDuration;
            color.a = 1f - progress;
            bonusScoreText.color = color;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// When convertedToTime is set, the view converts its bonus first; the flag is then stored and
    /// the view updated, so bonuses and the view stay in step.
    /// </summary>
    public void SetBonusLetter(Vector2 position, bool bonused, bool convertedToTime)
    {
        if (convertedToTime) {
            texts[(int)position.y][(int)position.x].ConvertBonusToTime();
        }
        bonuses[(int)position.y][(int)position.x] = bonused;
        texts[(int)position.y][(int)position.x].SetBonus(bonused, true);
    }

    public void SetBonusLetter(Vector2 position, bool bonused)
    {
        SetBonusLetter(position, bonused, false);
    }

    public void SetInputEnabled(bool inputEnabled)
    {
        this.inputEnabled = inputEnabled;
    }

    public bool IsInputEnabled()
    {
        return this.inputEnabled;
    }

    /// <summary>
    /// Stores the array reference, so later writes by the erase methods change the caller's grid as
    /// well. Writes each character into its cell and plays the scroll animation with input off.
    /// texts must already exist from InitField, and letters must be at least rows by columns.
    /// </summary>
    public void SetGameFieldLetters(char[][] letters, int levelNumber)
	{
        this.letters = letters;
        animating = false;

        // Bonus rows are allocated fresh, so every bonus from the previous grid is dropped.
        bonuses = new bool[letters.Length][];
        for (int i = 0; i < rows; i++)
        {
            bonuses[i] = new bool[columns];
        }

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                texts[i][j].SetText(letters[i][j].ToString());
            }
        }

        Debug.Log("GameField: unrolling scroll");
        gameScrollAnimator.Play("GameScrollRoll", 0);
        inputEnabled = false;

        // For level 1, input stays off until SetInputEnabled(true) is called; other levels turn it
        // back on after 1.3 s.
        if (levelNumber != 1)
        {
            StartCoroutine(EnableInputAfterDelay(1.3f));
        }
    }

    public void RollBack()
    {
        gameScrollAnimator.Play("ScrollRollBack", 0);
    }

	IEnumerator EnableInputAfterDelay(float delay) {
		yield return new WaitForSeconds(delay);

		inputEnabled = true;
	}

    public bool IsGameFieldReady()
    {
        return !animating;
    }

    /// <summary>
    /// Places cells from the bottom-left padding corner: each row starts at paddingLeft and steps
    /// right by cellWidth, and each new row moves up by cellHeight, so row 0 is the bottom row.
    /// With paddingLeft 10 and cellWidth 50, column 2 sits at x = 110. Each cell is sized to one
    /// cell and gets the corrected font size.
    /// </summary>
    void CreateLettersOnField()
    {
        texts = new LetterHolder[this.rows][];

        float nextLetterYPosition = this.paddingBottom;
        for (int i = 0; i < this.rows; i++)
        {
            texts[i] = new LetterHolder[this.columns];
            float nextLetterXPosition = this.paddingLeft;
            for (int j = 0; j < this.columns; j++)
            {
                LetterHolder letterHolder = Instantiate(letter, new Vector3(0f, 0f, 0f), Quaternion.identity) as LetterHolder;
                letterHolder.transform.SetParent(transform);
                letterHolder.gameObject.SetActive(true);
                
                RectTransform holderTransform = letterHolder.GetComponent<RectTransform>() as RectTransform;
                holderTransform.sizeDelta = new Vector2(cellWidth, cellHeight);
                holderTransform.localScale = new Vector3(1f, 1f, 1f);
                holderTransform.localPosition = new Vector3(nextLetterXPosition, nextLetterYPosition, -10);
                nextLetterXPosition += cellWidth;
                letterHolder.SetFontSize(this.correctedFontSize);
                letterHolder.SetGlow(false);
                texts[i][j] = letterHolder;
            }
            nextLetterYPosition += cellHeight;
        }
    }

    /// <summary>
    /// Maps a local point to (column, row). Points inside the padding clamp to the nearest edge
    /// cell; other points are divided by the cell size. With paddingLeft 10 and cellWidth 50, x =
    /// 135 gives floor(125 / 50) = column 2.
    /// </summary>
    private Vector2 FindCellCoordsFromTouchPoint(Vector3 position)
    {
        int columnNumber;
        if (position.x < paddingLeft)
        {
            columnNumber = 0;
        }
        else if (position.x > width - paddingRight)
        {
            columnNumber = columns - 1;
        }
        else
        {
            columnNumber = Mathf.FloorToInt((position.x - paddingLeft) / cellWidth);
        }

        int rowNumber;
        if (position.y < paddingBottom)
        {
            rowNumber = 0;
        }
        else if (position.y > height - paddingTop)
        {
            rowNumber = rows - 1;
        }
        else
        {
            rowNumber = Mathf.FloorToInt((position.y - paddingBottom) / cellHeight);
        }

        Vector2 result = new Vector2()
        {
            x = columnNumber,
            y = rowNumber
        };
        return result;
    }

    /// <summary>
    /// Snaps the drag to the line through start that end lies nearest to. |dy| measures how far end
    /// is from the horizontal line, so it maps to HORIZONTAL, and |dx| maps to VERTICAL; the
    /// diagonals use the perpendicular distance to the slope +1 and slope -1 lines through start.
    /// Ties keep the earlier entry because the test is strict. For start (2,2) and end (5,3) the
    /// distances are 1, 3, about 1.41 and about 2.83, so HORIZONTAL wins.
    /// </summary>
    private ClosestLine FindClosestLine(Vector2 start, Vector2 end)
    {
        // Same cell at both ends counts as a one-cell horizontal selection.
        if (((int)start.x == (int)end.x) && ((int)start.y == (int)end.y))
        {
            return ClosestLine.HORIZONTAL;
        }

        float verticalLineDistance = Mathf.Abs(start.y - end.y);
        float horizontalLineDistance = Mathf.Abs(start.x - end.x);

        //distance from point D(x, y) to the line BC with equation y = x + b1, where b1 = b + (-a);
        float diagonalDownLeftToUpRightDistance;
        // Projects end onto the line y = x + b through start by meeting it with the line x + y = d
        // through end. For start (2,2) and end (5,3), b = 0, d = 8 and the foot is (4,4).
        float d = end.x + end.y;
        float b = start.y - start.x;
        float x = (d - b) / 2;
        float y = x + b;
        diagonalDownLeftToUpRightDistance = Mathf.Sqrt(Mathf.Pow(x - end.x, 2) + Mathf.Pow(y - end.y, 2));

        //distance from point D(x, y) to the line AC with equation y = x + a, where a1 = b + (-a);
        float diagonalUpLeftToDownRightDistance;
        // Same idea for the slope -1 line through start: the slope +1 line through end meets x + y
        // = c at (xx, yy), the foot of the perpendicular from end.
        float a = end.y - end.x;
        float c = start.x + start.y;
        float xx = (c - a) / 2;
        float yy = xx + a;
        diagonalUpLeftToDownRightDistance = Mathf.Sqrt(Mathf.Pow(xx - end.x, 2) + Mathf.Pow(yy - end.y, 2));

        //smallest distance
        ClosestLine closestLine = ClosestLine.HORIZONTAL;
        float minDistance = float.MaxValue;

        // The two arrays pair by index, so reordering one needs the same change in the other.
        float[] layerDistances = { verticalLineDistance, horizontalLineDistance, diagonalDownLeftToUpRightDistance, diagonalUpLeftToDownRightDistance };
        ClosestLine[] lineEnumsArray = { ClosestLine.HORIZONTAL, ClosestLine.VERTICAL, ClosestLine.DIAGONAL_DOWN_LEFT_TO_UP_RIGHT, ClosestLine.DIAGONAL_UP_LEFT_TO_DOWN_RIGHT };
        for(int i = 0;i < layerDistances.Length; i++)
        {
            if (layerDistances[i] < minDistance)
            {
                minDistance = layerDistances[i];
                closestLine = lineEnumsArray[i];
            }
        }

        return closestLine;
    }

    /// <summary>
    /// Reports a selection only when the pointer enters a new cell, so holding still sends nothing
    /// after the first report. Positions are dropped before tracking if no fresh press was seen or
    /// the field is animating.
    /// </summary>
    void UpdateSelectionRect(Vector3 position)
    {
        if (ignoreTillNextTouchDown)
        {
            return;
        }

        if (!IsGameFieldReady())
        {
            return;
        }

        Vector2 cell = FindCellCoordsFromTouchPoint(position);
        if (!(currentCell.x == cell.x && currentCell.y == cell.y))
        {
            currentCell = cell;
        } else
        {
            return;
        }

        string selectedWord = FindSelectionArgs(cell);
        wordSelectionListener.OnSelection(selectedWord, startCell, endCell);
    }

    /// <summary>
    /// Builds the selected word and repositions the selection image. The first cell after a clear
    /// becomes startCell; each call then clears all highlights, snaps the direction, sets endCell
    /// and highlights letters from startCell toward it. The word reads in drag direction, so
    /// dragging from column 2 to column 0 gives the letters of columns 2, 1, 0. TryToRecover also
    /// calls this with endCell to rebuild the last word.
    /// </summary>
    string FindSelectionArgs(Vector2 cell)
    {
        if (startCell.x == -1f && startCell.y == -1f)
        {
            startCell = cell;
        }

        if (!(currentCell.x == startCell.x && currentCell.y == startCell.y))
        {
            simpleClick = false;
        }

        ClearHightlightForAllLetters();
        ClosestLine closestLine = FindClosestLine(startCell, cell);

        Vector2 selectionStartPosition = new Vector2();
        selectionStartPosition.x = startCell.x;
        selectionStartPosition.y = startCell.y;

        float angle = 0f;
        // These locals hide the fields of the same name; they start at one cell and grow only
        // along the chosen axis.
        float width = this.cellWidth;
        float height = this.cellHeight;
        string selectedWord = string.Empty;

        switch (closestLine)
        {
            case ClosestLine.HORIZONTAL:

                // endCell keeps the start row, so the selection stays straight even when the
                // pointer is a row off.
                endCell.x = cell.x;
                endCell.y = startCell.y;

                selectionStartPosition.x = Math.Min(startCell.x, cell.x);
                int selectionLength = (int)Math.Abs(startCell.x - cell.x);
                // The length in cells is the column difference plus one, so columns 1 to 3 give a
                // width of 3 * cellWidth.
                width = cellWidth * (selectionLength + 1);

                if (startCell.x < cell.x)
                {
                    for (int i = (int)startCell.x; i <= cell.x; i++)
                    {
                        selectedWord += letters[(int)startCell.y][i];
                        HightlightLetter(texts[(int)startCell.y][i]);
                    }
                } else
                {
                    for (int i = (int)startCell.x; i >= cell.x; i--)
                    {
                        selectedWord += letters[(int)startCell.y][i];
                        HightlightLetter(texts[(int)startCell.y][i]);
                    }
                }
                break;
            case ClosestLine.VERTICAL:

                endCell.x = startCell.x;
                endCell.y = cell.y;

                selectionStartPosition.y = Math.Min(startCell.y, cell.y);
                int verticalSelectionLength = (int)Math.Abs(startCell.y - cell.y);
                height = cellHeight * (verticalSelectionLength + 1);

                if (startCell.y < cell.y)
                {
                    for (int i = (int)startCell.y; i <= cell.y; i++)
                    {
                        selectedWord += letters[i][(int)startCell.x];
                        HightlightLetter(texts[i][(int)startCell.x]);
                    }
                } else
                {
                    for (int i = (int)startCell.y; i >= cell.y; i--)
                    {
                        selectedWord += letters[i][(int)startCell.x];
                        HightlightLetter(texts[i][(int)startCell.x]);
                    }
                }
                break;
        }

        if (!selection.IsActive())
        {
            selection.gameObject.SetActive(true);
        }
        selection.rectTransform.sizeDelta = new Vector2(width, height);
        selection.transform.eulerAngles = new Vector3(0f, 0f, angle);
        // The centre is the padding plus the lowest cell's offset plus half the selection: columns
        // 1 to 3 with cellWidth 50 and paddingLeft 10 give 10 + 50 + 75 = 135, the middle of
        // column 2.
        float xAbsCoord = paddingLeft + selectionStartPosition.x * cellWidth + width / 2;
        float yAbsCoord = paddingBottom + selectionStartPosition.y * cellHeight + height / 2;
        Vector3 localPosition = new Vector3(xAbsCoord, yAbsCoord, 0f);
        selection.transform.localPosition = localPosition;
        return selectedWord;
    }

    /// <summary>
    /// Drops the bonus look first so the selection colour shows; ClearHightlightForAllLetters puts
    /// it back on bonus cells.
    /// </summary>
    void HightlightLetter(LetterHolder holder)
    {
        Color selectedColor = new Color32(0xf5, 0x64, 0x41, 0xff);
        holder.SetBonus(false, false);
        holder.SetColor(selectedColor);
    }

    /// <summary>
    /// Reapplies the bonus look to each flagged cell without touching colours.
    /// </summary>
    public void HightlighBonuses()
    {
        for (int i = 0; i < rows; i++) {
            for (int j = 0; j < columns; j++)
            {
                if (bonuses[i][j])
                {
                    texts[i][j].SetBonus(true, false);
                }
            }
        }
    }

    /// <summary>
    /// Resets every cell to the normal colour and restores the bonus look where bonuses marks it;
    /// it runs before each highlight pass, so cells left behind by a shrinking drag lose their
    /// colour.
    /// </summary>
    public void ClearHightlightForAllLetters()
    {
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                Color normalColor = new Color32(0x9a, 0x3e, 0x2b, 0xff);
                texts[i][j].SetColor(normalColor);

                if (bonuses[i][j])
                {
                    texts[i][j].SetBonus(true, false); 
                }
            }
        }
    }

    /// <summary>
    /// Writes the replacement characters into letters at once, makes each erased cell glow and
    /// schedules its visible change. newCharacters is ordered by increasing column whatever the
    /// drag direction: from column 5 to column 2, columns 5, 4, 3, 2 take newCharacters[3], [2],
    /// [1], [0]. The explode delay follows drag order, so the start cell goes first. A timeout
    /// swaps letters without explosions or a bolt.
    /// </summary>
    void UpdateErasedWordWithLightningHorizontal(Vector2 start, Vector2 end, char[] newCharacters, bool dueTimeout)
    {
        int charsIdx = 0;
        if (start.x < end.x)
        {
            for (int positionIdx = (int)start.x; positionIdx <= end.x; positionIdx++)
            {
                GlowLetter(texts[(int)start.y][positionIdx], true);
                char letter = newCharacters[charsIdx];
                letters[(int)start.y][positionIdx] = letter;
                if (!dueTimeout) {
                    StartCoroutine(LetterExplodeDelayed(texts[(int)start.y][positionIdx], letter, charsIdx * LETTER_EXPLODE_INTERVAL + FIRST_LETTER_EXPLODE_DELAY));
                } else
                {
                    StartCoroutine(ChangeLetterWithoutExplode(texts[(int)start.y][positionIdx], letter));
                }
                charsIdx++;
            }
        }
        else
        {
            for (int positionIdx = (int)start.x; positionIdx >= end.x; positionIdx--)
            {
                GlowLetter(texts[(int)start.y][positionIdx], true);
                // This is the word length, start.x - end.x + 1, so charsIdx 0 reads the last
                // entry.
                int invertedCharIdx = (int)(start.x - end.x) + 1;
                char letter = newCharacters[invertedCharIdx - charsIdx - 1];
                letters[(int)start.y][positionIdx] = letter;
                if (!dueTimeout)
                {
                    StartCoroutine(LetterExplodeDelayed(texts[(int)start.y][positionIdx], letter, charsIdx * LETTER_EXPLODE_INTERVAL + FIRST_LETTER_EXPLODE_DELAY));
                } else
                {
                    StartCoroutine(ChangeLetterWithoutExplode(texts[(int)start.y][positionIdx], letter));
                }
                charsIdx++;
            }
        }

        if (!dueTimeout)
        {
            StartCoroutine(AnimateLightingBoltFlightHorizontal(start, end, FIRST_LETTER_EXPLODE_DELAY));
        }
    }

    /// <summary>
    /// Works like the horizontal version, along a column. newCharacters is ordered by increasing
    /// row: dragging from row 4 down to row 1, rows 4, 3, 2, 1 take newCharacters[3], [2], [1],
    /// [0]. Single-cell words come here, because EraseWord goes horizontal only when the columns
    /// differ.
    /// </summary>
    void UpdateErasedWordWithLightningVertical(Vector2 start, Vector2 end, char[] newCharacters, bool dueTimeout)
    {
        int charsIdx = 0;
        if (start.y > end.y)
        {
            for (int positionIdx = (int)start.y; positionIdx >= end.y; positionIdx--)
            {
                GlowLetter(texts[positionIdx][(int)start.x], true);
                int invertedCharIdx = (int)(start.y - end.y) + 1;
                char letter = newCharacters[invertedCharIdx - charsIdx - 1];
                letters[positionIdx][(int)start.x] = letter;
                if (!dueTimeout)
                {
                    StartCoroutine(LetterExplodeDelayed(texts[positionIdx][(int)start.x], letter, charsIdx * LETTER_EXPLODE_INTERVAL + FIRST_LETTER_EXPLODE_DELAY));
                } else
                {
                    StartCoroutine(ChangeLetterWithoutExplode(texts[positionIdx][(int)start.x], letter));
                }
                charsIdx++;
            }
        } else
        {
            for (int positionIdx = (int)start.y; positionIdx <= end.y; positionIdx++)
            {
                GlowLetter(texts[positionIdx][(int)start.x], true);
                letters[positionIdx][(int)start.x] = newCharacters[charsIdx];
                if (!dueTimeout)
                {
                    StartCoroutine(LetterExplodeDelayed(texts[positionIdx][(int)start.x], newCharacters[charsIdx], charsIdx * LETTER_EXPLODE_INTERVAL + FIRST_LETTER_EXPLODE_DELAY));
                } else
                {
                    StartCoroutine(ChangeLetterWithoutExplode(texts[positionIdx][(int)start.x], newCharacters[charsIdx]));
                }
                charsIdx++;
            }
        }

        if (!dueTimeout)
        {
            StartCoroutine(AnimateLightingBoltFlightVertical(start, end, FIRST_LETTER_EXPLODE_DELAY));
        }
    }

    /// <summary>
    /// Timeout path: after 1 s it fades the glow, swaps the text and shows the new letter, waiting
    /// for the durations those calls return. Each letter's coroutine clears animating, so the field
    /// becomes ready when the first one finishes.
    /// </summary>
    IEnumerator ChangeLetterWithoutExplode(LetterHolder holder, char newLetter)
    {
        yield return new WaitForSeconds(1f);
        float delay = holder.FadeOutGlow();
        yield return new WaitForSeconds(delay);
        holder.SetText(newLetter.ToString());
        delay = holder.ShowNewLetter();
        yield return new WaitForSeconds(delay);
        animating = false;
    }

    private bool IsBonusLightningPrefab()
    {
        return lightning == lightningViolet;
    }

    private void PlayLightningSound() {
        if (IsBonusLightningPrefab()) {
            MusicPlayer.Instance.PlayVioletLightning();
        } else {
            MusicPlayer.Instance.PlayBlueLightning();
        }
    }

    /// <summary>
    /// After the start delay, plays the sound and spawns a bolt from the chosen prefab at the
    /// word's column, mirrored vertically for upward drags. It moves along the column only when the
    /// word spans more than two steps: row 6 to row 1 gives length 5 and a flight of 3 * cellHeight
    /// downward over about 0.73 s. The bolt is then snapped to its end and destroyed, and animating
    /// is cleared.
    /// </summary>
    IEnumerator AnimateLightingBoltFlightVertical(Vector2 startPoint, Vector2 endPoint, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);
        PlayLightningSound();

        float yCoord = 0f;
        if (startPoint.y > endPoint.y)
        {
            yCoord = cellHeight * Mathf.Max(startPoint.y, endPoint.y) - cellHeight / 2;
        } else
        {
            yCoord = cellHeight * (Mathf.Min(startPoint.y, endPoint.y) + 2);
        }

        Image lightning = Instantiate(this.lightning, new Vector3(0f, 0f, 0f), Quaternion.identity) as Image;
        lightning.transform.SetParent(transform);

        if(startPoint.y > endPoint.y)
        {
            lightning.transform.localScale = new Vector3(1f, 1f, 1f);
        } else
        {
            lightning.transform.localScale = new Vector3(1f, -1f, 1f);
        }

        float xCoord = startPoint.x * cellWidth + cellWidth / 1.4f;
        lightning.transform.localPosition = new Vector3(xCoord, yCoord, 0f);

        float animationDuration = 0.73333335f;
        int blockLength = (int)Mathf.Abs(startPoint.y - endPoint.y);
        float flightDistance = 0;
        // Words of up to three cells keep the bolt still; it travels only the length beyond two
        // steps.
        if (blockLength > 2)
        {
            flightDistance = (blockLength - 2) * cellHeight;
            if (startPoint.y > endPoint.y)
            {
                flightDistance *= -1f;
            }
        }

        float elapsed = 0f;
        float start = Time.time;
        float startY = yCoord;
        float endY = yCoord + flightDistance;
        Vector3 position = new Vector3(xCoord, yCoord, 0f);

        // Progress comes from Time.time, so the motion keeps its duration at any frame rate; the
        // snap after the loop puts the bolt exactly at its end.
        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            float progress = elapsed / animationDuration;            

            if(Mathf.Abs(flightDistance) > 0f)
            {
                position.y = startY + flightDistance * progress;
                lightning.transform.localPosition = position;
            }

            yield return new WaitForEndOfFrame();
        }

        lightning.transform.localPosition = new Vector3(xCoord, endY, 0f);
        lightning.transform.parent = null;
        DestroyObject(lightning.gameObject);
        // On the found-word path, this is where the field becomes ready again.
        animating = false;
    }

    /// <summary>
    /// Horizontal counterpart: the bolt is rotated by +90 or -90 degrees by drag direction and
    /// flies along the row for about 0.67 s when the word spans more than two steps; columns 0 to 5
    /// give 3 * cellWidth to the right.
    /// </summary>
    IEnumerator AnimateLightingBoltFlightHorizontal(Vector2 startPoint, Vector2 endPoint, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);
        PlayLightningSound();

        float xCoord = 0f;
        if (startPoint.x < endPoint.x)
        {
            xCoord = cellWidth * (Mathf.Min(startPoint.x, endPoint.x) + 2.2f);
        } else
        {
            xCoord = cellWidth * (Mathf.Max(startPoint.x, endPoint.x) - FIRST_LETTER_EXPLODE_DELAY);
        }

        Image lightning = Instantiate(this.lightning, new Vector3(0f, 0f, 0f), Quaternion.identity) as Image;
        lightning.transform.SetParent(transform);
        lightning.transform.localScale = new Vector3(1f, 1f, 1f);

        if (startPoint.x < endPoint.x)
        {
            lightning.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        }
        else
        {
            lightning.transform.localEulerAngles = new Vector3(0f, 0f, -90);
        }

        float yCoord = startPoint.y * cellHeight + cellHeight / 1.5f;
        lightning.transform.localPosition = new Vector3(xCoord, yCoord, 0f);

        float animationDuration = 0.6666667f;
        int blockLength = (int)Mathf.Abs(startPoint.x - endPoint.x);
        float flightDistance = 0;
        if (blockLength > 2)
        {
            flightDistance = (blockLength - 2) * cellWidth;
            if (startPoint.x > endPoint.x)
            {
                flightDistance *= -1f;
            }
        }

        float elapsed = 0f;
        float start = Time.time;
        float startX = xCoord;
        float endX = xCoord + flightDistance;
        Vector3 position = new Vector3(xCoord, yCoord, 0f);

        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            float progress = elapsed / animationDuration;        
            
            if (Mathf.Abs(flightDistance) > 0f)
            {             
                position.x = startX + flightDistance * progress;
                lightning.transform.localPosition = position;
            }
            
            yield return new WaitForEndOfFrame();
        }

        lightning.transform.localPosition = new Vector3(endX, yCoord, 0f);
        lightning.transform.parent = null;
        DestroyObject(lightning.gameObject);
        animating = false;
    }

    /// <summary>
    /// Explodes the letter 0.2 s after its delay, then waits 1.5 s minus that delay. While the
    /// delay is at most 1.5 s (index up to 7), every letter changes text 1.7 s after scheduling:
    /// index 0 waits 1.0 then 0.7, index 3 waits 1.3 then 0.4.
    /// </summary>
    IEnumerator LetterExplodeDelayed(LetterHolder holder, char newLetter, float delay)
    {
        yield return new WaitForSeconds(0.2f + delay);
        holder.Explode();
        yield return new WaitForSeconds(1.5f - delay);
        holder.SetText(newLetter.ToString());
        holder.ShowNewLetter();
    }

    /// <summary>
    /// Staggers by 0.1 s per position, plus one second on a timeout. Fades the letter out over 0.2
    /// s, swaps its text while fully transparent, fades it back in over 0.2 s, and forces alpha to
    /// exactly 1 at the end.
    /// </summary>
    IEnumerator AnimateLetterErase(int index, LetterHolder holder, char newLetter, bool dueTimeout)
    {
        float delay = LETTER_EXPLODE_INTERVAL * (index + 1);
        if (dueTimeout) {
            delay += 1;
        }
        yield return new WaitForSeconds(delay);
        
        // continueously fade out
        float animationDuration = 0.2f;
        float elapsed = 0f;
        float start = Time.time;
        Color color;
        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            color = holder.GetColor();
            float alpha = elapsed / animationDuration;
            color.a = 1f - alpha;
            holder.SetColor(color);
            yield return new WaitForEndOfFrame();
        }

        // instant set new letter
        color = holder.GetColor();
        color.a = 0f;
        holder.SetColor(color);
        holder.SetText(newLetter.ToString());

        // continueously fade in
        animationDuration = 0.2f;
        elapsed = 0f;
        start = Time.time;

        while (elapsed < animationDuration)
        {
            elapsed = Time.time - start;
            color = holder.GetColor();
            float alpha = elapsed / animationDuration;
            color.a = alpha;
            holder.SetColor(color);
            yield return new WaitForEndOfFrame();
        }

        color = holder.GetColor();
        color.a = 1f;
        holder.SetColor(color);
    }

    /// <summary>
    /// Erases with no sound choice and no bolt, and leaves the lightning field as it was.
    /// </summary>
    public void EraseWordDueTimeout(Vector2 start, Vector2 end, char[] newCharacters)
    {
        EraseWord(start, end, newCharacters, true);
    }

    /// <summary>
    /// Orders the endpoints and scans the word from its low end, returning the first bonus cell as
    /// (column, row). Words whose columns differ are scanned along the row, others along the
    /// column. With no bonus it returns Vector2.down, (0, -1); EraseWordDueFound tests for that
    /// negative y.
    /// </summary>
    public Vector2 GetBonusPositionInsideWord(Vector2 start, Vector2 end)
    {
        bool bonusLetterFound = false;
        Vector2 bonusLetterPosition = Vector2.down;

        if (start.x != end.x)
        {
            if (start.x > end.x)
            {
                Vector2 t = start;
                start = end;
                end = t;
            }

            for (int i = (int)start.x; i <= (int)end.x; i++)
            {
                bonusLetterFound = IsBonusLetter(i, (int)start.y);
                if (bonusLetterFound) {
                    bonusLetterPosition = new Vector2(i, (int)start.y);
                    break;
                }
            }
        } else
        {
            if (start.y > end.y)
            {
                Vector2 t = start;
                start = end;
                end = t;
            }

            for (int i = (int)start.y; i <= (int)end.y; i++)
            {
                bonusLetterFound = IsBonusLetter((int)start.x, i);
                if (bonusLetterFound) {
                    bonusLetterPosition = new Vector2((int)start.x, i);
                    break;
                }
            }
        }

        return bonusLetterPosition;
    }

    /// <summary>
    /// Picks the violet bolt and bonus sound when the word holds a bonus, otherwise the blue ones,
    /// then erases with explosions. lightning must be set here, before EraseWord schedules the bolt
    /// that reads it.
    /// </summary>
    public void EraseWordDueFound(Vector2 start, Vector2 end, char[] newCharacters)
    {
        var bonusLetterPos = GetBonusPositionInsideWord(start, end);
        bool isBonus = bonusLetterPos.x >= 0 && bonusLetterPos.y >= 0;
        lightning = isBonus ? lightningViolet : lightningBlue;

        if (isBonus) {
            MusicPlayer.Instance.PlayBonusWordFound();
        } else {
            MusicPlayer.Instance.PlayWordFound();
        }
        EraseWord(start, end, newCharacters, false);
    }

    /// <summary>
    /// Clears highlights and marks the field busy before scheduling anything, so
    /// UpdateSelectionRect stops responding at once. Words whose columns differ go horizontal; all
    /// others, including a single cell, go vertical.
    /// </summary>
    void EraseWord(Vector2 start, Vector2 end, char[] newCharacters, bool dueTimeout)
    {
        ClearHightlightForAllLetters();
        animating = true;
        if (start.x != end.x)
        {
            UpdateErasedWordWithLightningHorizontal(start, end, newCharacters, dueTimeout);
        } else
        {
            UpdateErasedWordWithLightningVertical(start, end, newCharacters, dueTimeout);
        }
    }

    void GlowLetter(LetterHolder holder, bool glow)
    {
        holder.SetGlow(glow);
    }

    public void DebugHightlight(Vector2 position)
    {
        HightlightLetter(texts[(int)position.y][(int)position.x]);
    }

    /// <summary>
    /// Converts (column, row) to the local corner of that cell: column 2 with paddingLeft 10 and
    /// cellWidth 50 gives x = 110.
    /// </summary>
    public Vector2 GetCoordsFromPoint(Vector2 point)
    {
        float xCoord = paddingLeft + point.x * cellWidth;
        float yCoord = paddingBottom + point.y * cellHeight;
        return new Vector2(xCoord, yCoord);
    }
   
    /// <summary>
    /// Returns startCell and currentCell, which are (-1, -1) when nothing is selected; currentCell
    /// is the pointer's cell, not the snapped endCell.
    /// </summary>
    public Vector2[] GetSelection()
    {
        return new Vector2[] {
                this.startCell,
                this.currentCell
            };
    }

    /// <summary>
    /// Takes column x and row y. Out-of-range values log an error and return a space instead of
    /// throwing; fractions are truncated, so (2.7, 1.2) reads row 1, column 2.
    /// </summary>
    public char GetLetter(float x, float y)
    {
        if (x < 0f || y < 0f) {
            Debug.LogError("GameField: get letter, incorrect index passed, below zero");
            return ' ';
        }

        if (x > columns - 1 || y > rows - 1) {
            Debug.LogError("GameField: get letter, incorrect index passed, out of bounds");
            return ' ';
        }
        
        return this.letters[(int)y][(int)x];
    }

    public void SetIgnoreTillNextTouchDown(bool ignore)
    {
        this.ignoreTillNextTouchDown = ignore;
    }

    /// <summary>
    /// Rebuilds the word from startCell to endCell and passes it to OnSelectionCleared. This
    /// redraws highlights, which ClearSelection then wipes.
    /// </summary>
    bool TryToRecover()
    {
        String selectedWord = FindSelectionArgs(endCell);
        return wordSelectionListener.OnSelectionCleared(selectedWord, startCell, endCell);
    }

    /// <summary>
    /// Does nothing unless the selection image is showing, so calls made each frame with no press
    /// return at once. TryToRecover must run before the cells are reset, since it reads startCell
    /// and endCell; afterwards a new press is needed before selection resumes.
    /// </summary>
    public void ClearSelection()
    {
        if (!selection.IsActive())
        {
            return;
        }

        TryToRecover();

        ClearHightlightForAllLetters();
        ignoreTillNextTouchDown = true;
        selection.gameObject.SetActive(false);
        Debug.Log("GameField: ClearSelection");
        currentCell = new Vector2(-1f, -1f);
        startCell = new Vector2(-1f, -1f);
        endCell = new Vector2(-1f, -1f);
    }

    /// <summary>
    /// Handles press, release and hold of the primary button, in that order, within one frame. On
    /// the release frame GetMouseButton is already false, so OnClick fires with startCell before
    /// ClearSelection resets it. A held pointer is converted to local space and checked against
    /// 0..width and 0..height, the frame the cells are laid out in; leaving that area clears the
    /// selection.
    /// </summary>
    private void ProcessInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            simpleClick = true;
            Debug.Log("GameField: ignore flag cleared");
            ignoreTillNextTouchDown = false;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // A click is a press and release that never left startCell; startCell stays (-1, -1)
            // if no cell was entered.
            if (simpleClick && startCell.x >= 0f && startCell.y >= 0f)
            {
                wordSelectionListener.OnClick(startCell);
            }
        }

        if (Input.GetMouseButton(0))
        {
            var mousePos = Input.mousePosition;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            Vector3 localPos = transform.InverseTransformPoint(worldPos);

            var isInBounds = (localPos.x >= 0f && localPos.y >= 0f && localPos.x <= width && localPos.y <= height);
            if (isInBounds)
            {
                UpdateSelectionRect(localPos);
            } else
            {
                ClearSelection();
            }
        }
        else
        {
            ClearSelection();
        }
    }

    /// <summary>
    /// Input is polled only while enabled, so while input is off, as during the scroll animation,
    /// neither selection nor clearing happens.
    /// </summary>
    void Update()
    {
        if (inputEnabled) {
            ProcessInput();
        }
    }

    /// <summary>
    /// Hides the selection at startup and sets the scroll animator's audio to full or zero volume
    /// from the player's sound setting.
    /// </summary>
    void Start()
    {
        selection.gameObject.SetActive(false);
        AudioSource sound = gameScrollAnimator.GetComponent<AudioSource>() as AudioSource;
        sound.volume = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled() ? 1f : 0f;
    }
}
