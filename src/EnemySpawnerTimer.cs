/*
 * Spawns the enemy prefab near player one on a shrinking timer. Start registers with GameManager,
 * seeds a seven-slot history of player positions, scales the timing fields by game difficulty and
 * starts a coroutine that restarts itself. Each cycle waits, shortens the next wait down to a
 * floor, and picks random points around the player until one lies inside the level and passes the
 * level's position check. It then snaps that point to the block grid, clears blocks around it and
 * instantiates the enemy. Update separately advances two timers and records the player's trail.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawnerTimer : MonoBehaviour {

    public Transform _enemy;
    public float _timeSinceLastAttack;
    /// <summary>
    /// How far the player must move from the newest stored position before another one is recorded
    /// in _savedPlaces.
    /// </summary>
    public float _maxDistance;
    public float _activateTime;
    public float _minActivateTime;
    float _timer;
    public float _decreaseValue = 1;
    float _spawnTimerStartValue;
    public float _spawnMinRange = 2f;
    public float _spawnMaxRange = 4f;

    /// <summary>
    /// Ring buffer of seven player positions; _indexInTable points at the newest entry.
    /// </summary>
    Vector3[] _savedPlaces;
    Vector3 _spawnPlace;

    int _indexInTable = 0;

    // Use this for initialization
    void Start ()
    {
        // Only the first spawner to start becomes the shared GameManager reference; later ones
        // still run their own spawning.
        if (GameManager.enemySpawnerTimer == null)
        {
            GameManager.enemySpawnerTimer = this;
        }

        _savedPlaces = new Vector3[7];
        float _player1StartX = Camera.main.transform.GetComponent<LevelCreator>()._player1StartPosX / 2f;
        float _player1StartY = Camera.main.transform.GetComponent<LevelCreator>()._player1StartPosY / 2f;
        // Slot 0 is seeded from the level's player start indices, halved and shifted by one, with
        // y negated since level rows lie at negative y.
        _savedPlaces[_indexInTable] = new Vector3(_player1StartX + 1, -(_player1StartY + 1), GameManager._playerHandler1.gameObject.transform.position.z);

        // Difficulty shortens the first wait and the floor and speeds up the shrink; e.g.
        // _activateTime 30, _decreaseValue 1 and difficulty 2 give a first wait of 16 s and a
        // shrink of 3 s per spawn.
        _activateTime -= GameManager.gameDifficulty * 7;
        _decreaseValue += GameManager.gameDifficulty;
        _minActivateTime -= GameManager.gameDifficulty;
        StartCoroutine(WaitAndSpawnNew());
	}
	
	// Update is called once per frame
	void Update ()
    {
        _timeSinceLastAttack += Time.deltaTime;
        _timer += Time.deltaTime;
        // When the player is farther than _maxDistance from the newest stored position, the index
        // advances, wrapping from 6 back to 0, and that next slot is overwritten with the current
        // position.
        if (Vector3.Distance(_savedPlaces[_indexInTable], GameManager._playerHandler1.gameObject.transform.position) > _maxDistance)
        {
            _indexInTable++;
            if (_indexInTable > _savedPlaces.Length -1)
            {
                _indexInTable = 0;
            }
            _savedPlaces[_indexInTable] = GameManager._playerHandler1.gameObject.transform.position;
        }
    }

    /// <summary>
    /// Rotates the history left by one: each entry moves down a slot and the old first entry
    /// becomes the last.
    /// </summary>
    void MovePlacesDownInTable()
    {
        Vector3 tempValue = _savedPlaces[0];
        for (int i = 0; i < _savedPlaces.Length - 1; i++)
        {
            _savedPlaces[i] = _savedPlaces[i + 1];
        }
        _savedPlaces[_savedPlaces.Length - 1] = tempValue;
    }

    IEnumerator WaitAndSpawnNew()
    {
        // This cycle waits the value from before the shrink, so the shrink applies from the next
        // spawn on.
        yield return new WaitForSeconds(_activateTime);
        _activateTime -= _decreaseValue;
        if (_activateTime < _minActivateTime)
        {
            _activateTime = _minActivateTime;
        }
        float range = Random.Range(_spawnMinRange, _spawnMaxRange);
        Vector3 direction = GetRandomDirection(GameManager._playerHandler1.transform.position);
        Vector3 spawnerPosition = GameManager._playerHandler1.transform.position + direction * range;

        bool placeFound = false;
        // At most five candidates are tested; after the fifth failure a sixth is generated, but
        // the loop exits without checking it and placeFound stays false, so nothing spawns this
        // round.
        int counter = 5;

        // Grid indices come from rounding position over block size; e.g. block size 0.5 with x 3.3
        // gives index 7, and y -2.2 gives -4, which is checked as row 4.
        int x_pos = Mathf.RoundToInt( spawnerPosition.x / LevelCreator.GetBlockSize());
        int y_pos = Mathf.RoundToInt(spawnerPosition.y/ LevelCreator.GetBlockSize());

        while (placeFound == false && counter != 0)
        {
            if (IsPositionInLevelArea(spawnerPosition) && LevelCreator.instance.CheckIfPositionOk(x_pos, -y_pos))
            {
                placeFound = true;
            }
            else
            {
                range = Random.Range(_spawnMinRange, _spawnMaxRange);
                direction = GetRandomDirection(GameManager._playerHandler1.transform.position);
                spawnerPosition = GameManager._playerHandler1.transform.position + direction * range;

                x_pos = Mathf.RoundToInt(spawnerPosition.x / LevelCreator.GetBlockSize());
                y_pos = Mathf.RoundToInt(spawnerPosition.y / LevelCreator.GetBlockSize());

                counter--;
            }

        }

        // The last candidate is snapped to the grid even when no place was found, but the snapped
        // position is only used when placeFound is true.
        float roundedXPos = x_pos * LevelCreator.GetBlockSize();
        float roundedYPos = y_pos * LevelCreator.GetBlockSize();

        spawnerPosition.x = roundedXPos;
        spawnerPosition.y = roundedYPos;

        if (placeFound)
        {
            // Blocks are cleared in two passes, radius 2 and then radius 3, with different flags,
            // before the enemy appears.
            LevelCreator.DestroyBlocksFromCircleRange(spawnerPosition, 2, false);
            LevelCreator.DestroyBlocksFromCircleRange(spawnerPosition, 3, true);
            Instantiate(_enemy, spawnerPosition, _enemy.rotation);
        }
        // Starts the next cycle, so spawning keeps going for as long as this component runs its
        // coroutines.
        StartCoroutine(WaitAndSpawnNew());
    }

    /// <summary>
    /// Offsets the origin by up to 1 on x and y and normalises, giving a unit direction in the XY
    /// plane; z is unchanged, so spawns stay at the player's depth.
    /// </summary>
    Vector3 GetRandomDirection(Vector3 origo)
    {
        Vector3 randomPointFromCircle = new Vector3(origo.x + Random.Range(-1f, 1f), origo.y + Random.Range(-1f, 1f), origo.z);
        Vector3 direction = (randomPointFromCircle - origo).normalized;
        return direction;
    }

    /// <summary>
    /// Computes how far a spawn area could reach left, right, up and down from the player, clamped
    /// to _spawnMaxRange with near-zero extents flipped to plus or minus 1, and only prints and
    /// draws them as debug lines; e.g. player x 3 in a level 40 wide gives right 16, clamped to 4,
    /// and left -2.5.
    /// </summary>
    void CountRandomRanges()
    {

        float maxLengthRight = (LevelCreator._level_x_size / 2) - (GameManager._playerHandler1.transform.position.x + 1);
        if (maxLengthRight > _spawnMaxRange)
        {
            maxLengthRight = _spawnMaxRange;
        }

        if (maxLengthRight > 0 && maxLengthRight < 1)
        {
            maxLengthRight = -1;
        }

        float maxLengthLeft = -(GameManager._playerHandler1.transform.position.x - .5f);
        if (maxLengthLeft < -_spawnMaxRange)
        {
            maxLengthLeft = -_spawnMaxRange;
        }
        if (maxLengthLeft > -1)
        {
            maxLengthLeft = 1;
        }
        print("min_x: " + maxLengthLeft ); 

        Vector3 right = GameManager._playerHandler1.transform.position;
        right.x += maxLengthRight;

        Vector3 left = GameManager._playerHandler1.transform.position;
        left.x += maxLengthLeft;

        Debug.DrawLine(left, right);

        float maxLengthUp = GameManager._playerHandler1.transform.position.y;
        if (maxLengthUp > -1)
        {
            maxLengthUp = 1;
        }
        if (maxLengthUp < -_spawnMaxRange)
        {
            maxLengthUp = -_spawnMaxRange;
        }

        float maxLengthDown = ((LevelCreator._level_y_size / 2) + GameManager._playerHandler1.transform.position.y - 1);
        if (maxLengthDown > _spawnMaxRange)
        {
            maxLengthDown = _spawnMaxRange;
        }
        else if (maxLengthDown < 1)
        {
            maxLengthDown = -1;
        }

        right = GameManager._playerHandler1.transform.position;
        right.y -= maxLengthUp;

        left = GameManager._playerHandler1.transform.position;
        left.y -= maxLengthDown;

        Debug.DrawLine(left, right);
    }

    /// <summary>
    /// Accepts positions strictly inside the level with a margin: x between 0.5 and half the level
    /// width minus 1, y between -0.5 and minus half the level height plus 1; e.g. width 40 allows x
    /// from 0.5 to 19.
    /// </summary>
    bool IsPositionInLevelArea(Vector3 pos)
    {
        bool positionXOk = false;
        bool positionYOk = false;

        if (pos.x > .5f && pos.x < (LevelCreator._level_x_size / 2) - 1)
        {
            positionXOk = true;
        }

        if (pos.y < -.5f && pos.y > -(LevelCreator._level_y_size / 2) + 1)
        {
            positionYOk = true;
        }

        if (positionXOk && positionYOk)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
