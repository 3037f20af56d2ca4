/*
 * Tracks one destructible level cell: its energy, which of four damage sprites it shows, and its
 * removal from the level. Bullets and flamethrower particles call DecreaseBlockEnergy, which
 * updates the sprite only when the damage bucket changes. When energy falls to zero or below,
 * UpdateSprite calls KillBlock. KillBlock clears the cell in LevelCreator._levelTable and the
 * pathfinder, and redraws the edges of the surrounding cells. SetBlockType must be called first,
 * since the default type is indestructible.
 */
using UnityEngine;

public class BlockHandler : MonoBehaviour
{

    public enum BlockType
    {
        indestructible = 0,
        empty = 1,
        rock = 2,
        sand = 3,
        pit = 4,
    }

    private float _debugTimer = 0f;

    //graphics for rocks
    public Sprite[] _spritesLevel1;
    public Sprite[] _spritesLevel2;
    public Sprite[] _spritesLevel3;
    public Sprite[] _spritesLevel4;
    public int _breakingLevels;

    private BlockType _blockType;

    public float _maxEnergy;
    private float _blockEnergy;
    private float _blockTimer;

    //position in table
    public int _posXinLevelTable;
    public int _posYinLevelTable;

    /// <summary>
    /// Starts equal to _breakingLevels, so the first hit that changes the bucket triggers a sprite
    /// update.
    /// </summary>
    private int _prevBrakingLevel;

    public float hpProgressionPercentage = 1.0f;

    void Awake()
    {
        // Block health grows every four teleports. With timesTeleported 9 and
        // hpProgressionPercentage 1, k is 2 and _maxEnergy triples.
        int k = Mathf.FloorToInt(GameManager.timesTeleported / 4);
        _maxEnergy *= (1 + (k * hpProgressionPercentage));
        _blockEnergy = _maxEnergy;
        _prevBrakingLevel = _breakingLevels;
    }


    /// <summary>
    /// Hides the overlay sprites in the 3x3 neighbourhood, clipped to the level bounds. When
    /// makeBorders is true, it rebuilds the edges of each of those cells, including this one.
    /// </summary>
    public void KillBlock(bool makeBorders = true)
    {
        //one block
        this.transform.GetComponent<BoxCollider>().enabled = false;
        this.transform.GetComponent<SpriteRenderer>().enabled = false;

        Pathfinder2D.Instance.DynamicMapUpdate(_posXinLevelTable, _posYinLevelTable);

        LevelCreator._levelTable[_posXinLevelTable, _posYinLevelTable].blockType = BlockType.empty;
        foreach (Transform level in LevelCreator._levelTable[_posXinLevelTable, _posYinLevelTable].tr)
        {
            level.GetComponent<SpriteRenderer>().enabled = false;
        }

        LevelCreator levelComp = Camera.main.transform.GetComponent<LevelCreator>();


        for (int x = _posXinLevelTable - 1; x < _posXinLevelTable + 2; x++)
        {
            for (int y = _posYinLevelTable - 1; y < _posYinLevelTable + 2; y++)
            {
                if (x >= 0 && x < LevelCreator._level_x_size && y >= 0 && y < LevelCreator._level_y_size)
                {
                    foreach (Transform level in LevelCreator._levelTable[x, y].tr)
                    {
                        level.GetComponent<SpriteRenderer>().enabled = false;
                    }

                    if (makeBorders)
                        levelComp.CreateEdges(x, y);
                }
            }
        }
    }

    void OnParticleCollision(GameObject other)
    {
        // Only sand takes flamethrower damage, scaled by frame time and tripled.
        if (_blockType == BlockType.sand && other.name == ("FlamethrowerFlame"))
        {
            DecreaseBlockEnergy(other.GetComponent<FlamethrowerParticle>().damage * 3f * Time.deltaTime);
        }
    }

    public void DecreaseBlockEnergy(float diggingPower)
    {
        // Empty and pit cells ignore damage. Once energy is at or below zero, further hits do
        // nothing, so KillBlock runs once through this path.
        if (_blockType != BlockType.empty && _blockType != BlockType.pit)
        {
            if (_blockEnergy > 0)
            {
                _blockEnergy -= diggingPower;

                // The energy bucket is a ceiling division. With max 100, 4 levels and energy 60,
                // it is ceil(60 / 25) = 3.
                int energiLvl = Mathf.CeilToInt(_blockEnergy / (_maxEnergy / _breakingLevels));

                if (_prevBrakingLevel != energiLvl)
                {
                    _prevBrakingLevel = energiLvl;
                    UpdateSprite();
                }

            }
        }
    }

    public void SetBlockType(BlockType type)
    {
        _blockType = type;
    }



    public void UpdateSprite()
    {
        int energiLvl = Mathf.CeilToInt(_blockEnergy / (_maxEnergy / _breakingLevels));

        if (energiLvl == 4)
        {
            // Picks one of 16 variants from the cell position, so the pattern repeats every 4
            // cells. For x 5 and y 6, the index is 1 + 2 * 4 = 9.
            GetComponent<SpriteRenderer>().sprite = _spritesLevel4[(_posXinLevelTable % 4) + (_posYinLevelTable % 4) * 4];
        }
        if (energiLvl == 3)
        {
            GetComponent<SpriteRenderer>().sprite = _spritesLevel3[(_posXinLevelTable % 4) + (_posYinLevelTable % 4) * 4];
        }
        if (energiLvl == 2)
        {
            GetComponent<SpriteRenderer>().sprite = _spritesLevel2[(_posXinLevelTable % 4) + (_posYinLevelTable % 4) * 4];
        }
        if (energiLvl == 1)
        {
            GetComponent<SpriteRenderer>().sprite = _spritesLevel1[(_posXinLevelTable % 4) + (_posYinLevelTable % 4) * 4];
        }
        // Only levels 1 to 4 have sprites. A bucket above 4 keeps the current sprite.
        if (energiLvl <= 0)
        {
            KillBlock();
        }
    }

}
