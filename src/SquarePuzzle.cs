/*
 * Builds a jigsaw for the current level. The level image is split into masked pieces that start in
 * a column of slots to the left of a dimmed copy of the image. Start computes the play area first,
 * and setupPuzzle then derives the image corner, the slot positions and the piece sizes from it.
 * Mouse callbacks drag pieces, snap them within one unit of their target, and reveal the next
 * hidden piece into the freed slot. The last placement starts sounds and a balloon wave, and when
 * the balloons finish the next-level button appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SquarePuzzle : MonoBehaviour, IMouseEventsListener, IBalloonEventsListener {

    /// <summary>
    /// Per-piece bookkeeping keyed by the piece's container object; start is the slot a dropped
    /// piece returns to, and target is where it snaps.
    /// </summary>
    private class PieceState {
        public float startX;
        public float startY;
        public float targetX;
        public float targetY;
        public bool placed;
        public bool visible;
    }

    /// <summary>
    /// The background draws below placed pieces, and placed pieces draw below unplaced ones so a
    /// dragged piece stays on top.
    /// </summary>
    private const int BACKGROUND_SORT_ORDER = 1;
    private const int PLACED_PIECE_SORT_ORDER = 2;
    private const int UNPLACED_PIECE_SORT_ORDER = 3;

    [SerializeField]
    private GameSettings.Settings _gameSettings;

    [SerializeField]
    private GameObject _fxPrefab;

    [SerializeField]
    private BalloonsManager _balloonsManager;

    [SerializeField]
    private UIManager _uiManager;

    [SerializeField]
    private int _currentLevel;

    public int m_numberOfVisiblePieces = 3;

    /// <summary>
    /// Needs at least m_numberOfVisiblePieces entries, because setupPuzzleBackground writes one
    /// slot per visible piece into it.
    /// </summary>
    public Vector2[] m_pieceStartPos;

    public GameObject m_woodenBackground;

    private Sprite _image;

    
    private GameSettings.PuzzleMaskConfig[] _maskParts;
    private GameSettings.PuzzleConfig _puzzleConfig;
    private GameSettings.Level _level;

    private GameObject _puzzleParent;

    private Vector2 _imageTopLeftCorner;

    private Bounds _imageBounds;

    private Vector2 m_finalPieceSize;
    private Vector2 m_startPieceScale;
    private Vector2 m_startPieceSize;

    private Bounds m_playArea;
    private Bounds m_piecesArea;


    private Dictionary<GameObject, PieceState> _piecesState;


    private void Start() {

        _piecesState = new Dictionary<GameObject, PieceState>();

        if (Application.platform == RuntimePlatform.Android && _gameSettings.adsConfig.enableAds) {
        }

        _balloonsManager.setListener(this);

        // Must run before setupPuzzle, because the image corner and the start slots are placed
        // relative to m_playArea.
        computePlayArea();


        setupPuzzle();
    }

    private void computePlayArea() {
        var woodenBounds = m_woodenBackground.GetComponent<Renderer>().bounds;
        Camera mainCamera = Camera.main;
        float cameraHeight = mainCamera.orthographicSize;
        // Half-height times aspect gives the half-width, e.g. size 5 on 1920x1080 gives about
        // 8.89.
        float cameraWidth = mainCamera.orthographicSize * Screen.width / Screen.height;
        Bounds cameraBounds = new Bounds(mainCamera.transform.position, new Vector3(cameraWidth * 2, cameraHeight * 2, 0));

        float playAreaMinX = Mathf.Max(woodenBounds.min.x, cameraBounds.min.x);
        float playAreaMaxX = Mathf.Min(woodenBounds.max.x, cameraBounds.max.x);
        // The X span is the overlap of the wooden board and the view, centred on the origin; the
        // height is the board's full height. For example, board -10..10 and view -8.89..8.89 give
        // a width of 17.78.
        m_playArea = new Bounds(Vector3.zero, new Vector3(Mathf.Abs(playAreaMinX) + Mathf.Abs(playAreaMaxX), woodenBounds.size.y, 0f));

        Debug.Log("woodenBounds " + woodenBounds);
        Debug.Log("Camera bounds " + cameraBounds);
        Debug.Log("PlayArea bounds " + m_playArea);
    }

    private void setupPuzzle() {

        _currentLevel = Globals.currentLevel;
        _puzzleParent = new GameObject();
        _puzzleParent.name = "Puzzle";

        _puzzleConfig = _gameSettings.puzzleConfig;
        // Globals.currentLevel must be a valid index into the configured levels.
        _level = _gameSettings.level[_currentLevel];
        _image = _level.image; 

        GameSettings.Difficulty difficulty = _gameSettings.difficulties[_gameSettings.difficulty];
        _maskParts = difficulty._puzzleMasks;

        // Must run before the size math below, because it fills _imageBounds and m_startPieceSize.
        setupPuzzleBackground(_puzzleParent);


        // Each piece covers one grid cell of the image, e.g. a 6x4 image at 3 columns by 2 rows
        // gives 2x2 pieces.
        m_finalPieceSize.x = _imageBounds.size.x / difficulty.columns;
        m_finalPieceSize.y = _imageBounds.size.y / difficulty.rows;

        // Scales a full-size piece down to its slot, e.g. a 1.5 slot with a 2.0 piece gives 0.75.
        m_startPieceScale = new Vector2(m_startPieceSize.x / m_finalPieceSize.x, m_startPieceSize.y / m_finalPieceSize.y);

        int totalStartPositions = m_numberOfVisiblePieces;
        int[] puzzleMaskIndices = new int[_maskParts.Length];
        for (int i = 0; i < puzzleMaskIndices.Length; i++) {
            puzzleMaskIndices[i] = i;
        }

        puzzleMaskIndices = RandomizeArray(puzzleMaskIndices);

        for (int i = 0; i < _maskParts.Length; i++) {
            GameSettings.PuzzleMaskConfig part = _maskParts[puzzleMaskIndices[i]];
            // Pieces cycle through the slots, e.g. with 3 slots and 9 pieces, piece 3 shares slot
            // 0 but starts hidden; DisplayPieceAt later gives it the slot its predecessor freed.
            Vector2 startPos = m_pieceStartPos[i % totalStartPositions];

            GameObject pieceObj = createPuzzlePart(difficulty, part, startPos);

            //First N pieces are visible
            if (i >= totalStartPositions) {
                pieceObj.SetActive(false);
            }
        }
    }

    private GameObject setupPuzzleBackground(GameObject parent) {
        // Give the level image a puzzle background
        GameObject background = new GameObject();
        background.name = "puzzle_background";
        SpriteRenderer bgSpriteRenderer = background.AddComponent<SpriteRenderer>();
        bgSpriteRenderer.sprite = _image;
        // Grey at half alpha tints the guide image so placed pieces stand out against it.
        bgSpriteRenderer.material.color = new Color(0.4f, 0.4f, 0.4f, 0.5f);

        bgSpriteRenderer.sortingOrder = BACKGROUND_SORT_ORDER;
        
        // Set the top left corner of the puzze image
        _imageBounds = bgSpriteRenderer.bounds;

        // Right-aligns the image inside the play area with a 1% margin, and vertically centres it
        // by putting the top edge half the image height above the play area's centre.
        _imageTopLeftCorner =
            new Vector2(m_playArea.max.x - _imageBounds.size.x - m_playArea.size.x * 0.01f,
                m_playArea.center.y + _imageBounds.size.y / 2);

        background.transform.position = new Vector2(_imageTopLeftCorner.x, _imageTopLeftCorner.y);

        if (null != parent) {
            background.transform.parent = parent.transform;
        }


        m_piecesArea = new Bounds();
        // The pieces area spans from the play area's left edge to the image's left edge. For
        // example, with left -8.89 and corner -1, the centre is -4.95 and the width is 7.89.
        m_piecesArea.center =
            new Vector2((m_playArea.min.x + _imageTopLeftCorner.x)/2, m_playArea.center.y);
        m_piecesArea.size = new Vector2(
            Mathf.Abs(Mathf.Abs(m_playArea.min.x) - Mathf.Abs(_imageTopLeftCorner.x)),
            m_playArea.size.y);

        Debug.Log("m_piecesArea " + m_piecesArea);

        // Set the puzzle pieces where they appear initially
        float yOffset = 0.15f;
        // The top 15% of the pieces area is left empty.
        float areaHeight = m_piecesArea.size.y - yOffset * m_piecesArea.size.y;
        float yPadding = 0.1f * areaHeight;

        m_startPieceSize = new Vector2();
        // Padding is reserved for every slot and the rest is split evenly into square slots. For
        // example, a height of 10 with 3 slots gives 8.5 usable, 0.85 padding and a slot size of
        // about 1.98.
        m_startPieceSize.y = (areaHeight - yPadding * m_numberOfVisiblePieces) / m_numberOfVisiblePieces;
        m_startPieceSize.x = m_startPieceSize.y;
        for (int i=0; i< m_numberOfVisiblePieces; i++) {



            // Slots are horizontally centred in the pieces area and stack downward from 15% below
            // its top, each one slot size plus padding below the last.
            m_pieceStartPos[i] = new Vector2(m_piecesArea.center.x - m_startPieceSize.x/2,
                m_piecesArea.max.y - yOffset*m_piecesArea.size.y - i * m_startPieceSize.y - i * yPadding );
        }

        return background;

    }


    private GameObject createPuzzlePart(GameSettings.Difficulty difficulty, GameSettings.PuzzleMaskConfig maskConfig, Vector2 randomStartPos) {
        GameObject pieceContainer = new GameObject();
        MouseEventsEmitter partMouseEventsEmitter = pieceContainer.AddComponent<MouseEventsEmitter>();
        partMouseEventsEmitter.AddListener(this);

        BoxCollider2D boxCollider = pieceContainer.AddComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(m_finalPieceSize.x, m_finalPieceSize.y);
        // Shifts the box so its top-left corner sits on the container's origin, extending right
        // and down.
        boxCollider.offset = new Vector2(boxCollider.size.x / 2, -(boxCollider.size.y / 2));

        GameObject piece = new GameObject();
        SpriteRenderer spriteRenderer = piece.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = _image;
        spriteRenderer.material = maskConfig._mask;
        spriteRenderer.sortingOrder = UNPLACED_PIECE_SORT_ORDER;
        piece.transform.parent = pieceContainer.transform;
        // The container is still at the origin here, so this acts as a local offset that places
        // the piece's masked region relative to the container.
        piece.transform.position = new Vector2(m_finalPieceSize.x * maskConfig.xOffset, m_finalPieceSize.y *  maskConfig.yOffset);

        // Place it in the scene
        pieceContainer.transform.parent = _puzzleParent.transform;
        pieceContainer.transform.position = new Vector3(randomStartPos.x, randomStartPos.y);
        pieceContainer.transform.localScale = new Vector3(m_startPieceScale.x, m_startPieceScale.y, 0.0f);

        PieceState pieceState = new PieceState();
        pieceState.startX = randomStartPos.x;
        pieceState.startY = randomStartPos.y;

        // The target offsets by the same amounts in the opposite direction, so at scale 1 the
        // child image lands exactly on the image corner. For example, with corner (1,3), 2x2
        // pieces and offsets (-1,1), the target is (3,1) and the child sits at (1,3).
        pieceState.targetX = _imageTopLeftCorner.x + (-maskConfig.xOffset * m_finalPieceSize.x);
        pieceState.targetY = _imageTopLeftCorner.y - maskConfig.yOffset * m_finalPieceSize.y;
        pieceState.placed = false;
        pieceState.visible = false;
        _piecesState.Add(pieceContainer, pieceState);
        return pieceContainer;
    }

    #region mouse_events

    public void OnMouseDrag(Vector3 pos, GameObject source) {
        // Throws for an object not registered by createPuzzlePart.
        PieceState state = _piecesState[source];
        if (state.placed) {
            return;
        }

        Transform partTransform = source.transform;
        Vector3 partPos = partTransform.position;

        partTransform.localScale = new Vector2(_puzzleConfig.touchedPieceScale, _puzzleConfig.touchedPieceScale);

        // Tests the position from before this event's move, so a snap happens when the previous
        // drag step ended within one unit on both axes.
        if (Mathf.Abs(partPos.x - state.targetX) < 1 && Mathf.Abs(partPos.y - state.targetY) < 1) {
            // Snap the piece into its target spot
            source.transform.position = new Vector3(state.targetX, state.targetY, partPos.z);
            state.placed = true;
            // Removing the emitter and disabling the collider stop further mouse events for the
            // placed piece.
            Destroy(source.GetComponent<MouseEventsEmitter>());
            source.GetComponent<BoxCollider2D>().enabled = false;
            AudioManager.PlayOneShot(GameSound.PlacePiece);
            setSortingOrderBelowUnplacedPieces(source.transform.GetChild(0));
            StartCoroutine(showFX(pos));
            if (isPuzzleComplete()) {
                OnPuzzleComplete();
            } else {
                // The placed piece's start slot is now free, so the next hidden piece appears
                // there.
                DisplayPieceAt(state.startX, state.startY);
            }
        } else {
            // Because the container's origin is the piece's top-left, this keeps the piece to the
            // upper left of the pointer so the finger does not cover it.
            partTransform.position = new Vector3(pos.x - m_finalPieceSize.x/2 , pos.y+ m_finalPieceSize.y, partPos.z);
        }
    }

    
    public void OnMouseUp(GameObject source) {
        PieceState state = _piecesState[source];
        if (state.placed) {
            return;
        }
        Transform partTransform = source.transform;
        partTransform.localScale = new Vector2(m_startPieceScale.x, m_startPieceScale.y);
        // Also restores the start scale, undoing the enlargement applied while dragging.
        partTransform.position = new Vector2(state.startX, state.startY);

        AudioManager.PlayOneShot(GameSound.Misplace);
    }
   
    public void OnMouseDown(GameObject source) {
           
        PieceState state = _piecesState[source];
        if (state.placed) {
            return;
        }

        AudioManager.PlayOneShot(GameSound.Pick);
    }

    #endregion

    private void OnPuzzleComplete()
    {
        StartCoroutine(PlayLevelCompleteSounds());
        // BalloonsManager calls onBalloonsFinished when this wave ends, which leads to the
        // next-level button.
        _balloonsManager.initBalloons();
    }

    private void DisplayPieceAt(float startX, float startY) {
        // Reveals only the first inactive piece found in the enumeration; once none remain hidden,
        // nothing happens.
        foreach (var stateKey in _piecesState) {
            GameObject pieceGameObject = stateKey.Key;
            PieceState pieceState = stateKey.Value;
            if (!pieceGameObject.activeSelf) {
                pieceGameObject.SetActive(true);
                pieceGameObject.transform.position = new Vector3(startX, startY, pieceGameObject.transform.position.z);
                pieceState.startX = startX;
                pieceState.startY = startY;
                break;
            }
        }
    }

    /// <summary>
    /// The level's voice clip, when set, plays to its full length before the completion sound, and
    /// applause follows half a second later.
    /// </summary>
    private IEnumerator PlayLevelCompleteSounds() {
        if (null != _level.voice) {
            AudioManager.PlayOneShot(_level.voice);
            yield return new WaitForSeconds(_level.voice.length);
        }
        AudioManager.PlayOneShot(GameSound.PuzzleComplete);
        yield return new WaitForSeconds(0.5f);
        AudioManager.PlayOneShot(GameSound.Applause);
    }

    private IEnumerator showFX(Vector3 pos) {
        GameObject fx = Instantiate(_fxPrefab);
        fx.transform.position = new Vector3(pos.x, pos.y, fx.transform.position.z);
        ParticleSystem ps = fx.GetComponent<ParticleSystem>();
        var main = ps.main;
        main.loop = false;
        yield return new WaitForSeconds(main.startLifetime.constant);
        Destroy(fx);
    }

    private void setSortingOrderBelowUnplacedPieces(Transform transform) {
        transform.GetComponent<SpriteRenderer>().sortingOrder = PLACED_PIECE_SORT_ORDER;
    }

    /// <summary>
    /// An empty dictionary counts as complete.
    /// </summary>
    private bool isPuzzleComplete() {
        foreach (var state in _piecesState) {
            PieceState value = state.Value;
            if (!value.placed) {
                return false;
            }
        }
        return true;
    }

    #region Ad implementation
    /// <summary>
    /// Called by BalloonsManager once no balloons remain on screen; the next-level button is shown
    /// whether or not an ad is loaded.
    /// </summary>
    public void onBalloonsFinished() {
        if (Globals.showAds())
        {
            loadAd();
        }
        _uiManager._nextLevel.gameObject.SetActive(true);
    }

    private void loadAd() {
        try {
            // Records the level at which ads were last shown, read by Globals when deciding later.
            Globals.lastLevelWhenShownAds = Globals.currentLevel;

            if (Application.platform == RuntimePlatform.Android && _gameSettings.adsConfig.enableAds) {
            }
        }
        catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
    }

    #endregion

    /// <summary>
    /// Fisher–Yates shuffle in place, returning the same array. For example, at i = 2 a random r in
    /// 0..2 is chosen and elements 2 and r swap.
    /// </summary>
    private int[] RandomizeArray(int[] array) {
        for (int i = array.Length - 1; i > 0; i--) {
            var r = Random.Range(0, i + 1);
            var tmp = array[i];
            array[i] = array[r];
            array[r] = tmp;
        }
        return array;
    }

}
