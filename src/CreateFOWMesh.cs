/*
 * Builds a fog-of-war overlay over the level and clears it around the player every frame. Start
 * builds either a grid mesh with one quad per level tile or a single padded quad that carries a
 * texture, and fills that texture from the material color. Update calls RemoveFoW, which in mesh
 * mode deletes the triangles of nearby tiles and in texture mode lowers the alpha of nearby
 * texels, optionally only those with a clear raycast to the player. LateUpdate uploads the colors
 * array and, unless permanentReveal is set, raises cleared texels back to notVisibleAlpha so that
 * only the current view stays clear.
 */
using UnityEngine;

public class CreateFOWMesh : MonoBehaviour {

	public LevelCreator lc;

	public Vector3[] verts;
	public Vector2[] uvs;
	public int[] tris;

	Mesh m;

	public GameObject player;	

	public float nearRange;
	int intNearRange;

	//line of sight range
	public float lineOfSightRange;
	int intLineOfSightRange;

	public float notVisibleAlpha = 0.5f; //alpha of terrain in fow that has been visited

	public enum FOWType {mesh, texture};
	public FOWType fowType = FOWType.texture;

	Texture2D tex;
	Color[] colors;

	int _xSize;
	int _ySize;

	public int fowSize;

	public float smoothValue;

	public bool lineOfSightFOW;

	public bool debugRays;
	public bool permanentReveal;

	public LayerMask wallMask;

	/// <summary>
	/// Padding in level tiles added on each side of the texture quad; a tile is 0.5 world units, so
	/// the quad extends overflow * 0.5 units past the level.
	/// </summary>
	public int overflow;

	public static CreateFOWMesh instance;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		//set this object's mesh
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();

		filter.mesh = CreateMesh(LevelCreator._level_x_size / 4f, LevelCreator._level_y_size / 4f);

		//set size variables
		if(fowType == FOWType.mesh) {
			_xSize = Mathf.RoundToInt(LevelCreator._level_x_size);
			_ySize = Mathf.RoundToInt(LevelCreator._level_y_size);

			//adjust sizes of fow ranges
			nearRange *= fowSize;

			intNearRange = Mathf.CeilToInt(nearRange) * fowSize;

			lineOfSightRange *= fowSize;
			intLineOfSightRange = Mathf.CeilToInt(lineOfSightRange) * fowSize;
		}
		else if(fowType == FOWType.texture) {
			// Texels per side are the padded tile count divided by fowSize, e.g. a 40-tile level
			// with overflow 4 and fowSize 2 gives (40 + 8) / 2 = 24 texels.
			_xSize = Mathf.RoundToInt((LevelCreator._level_x_size + overflow * 2) / fowSize);
			_ySize = Mathf.RoundToInt((LevelCreator._level_y_size + overflow * 2) / fowSize);
		}	



		//create texture needed
		tex = new Texture2D(_xSize, _ySize);

		//set all pixels to the material's color
		colors = new Color[_xSize * _ySize];

		for(int i = 0; i < colors.Length; i++) {
			colors[i] = renderer.material.color;
		}

		Debug.Log(renderer.material.color);

		tex.SetPixels(colors);
		tex.Apply(false);

		renderer.material.mainTexture = tex;

		// Clamp stops bilinear sampling at the quad edge from blending in texels from the opposite
		// edge.
		renderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;

		// Update dereferences this every frame, so an object named player must exist when Start
		// runs.
		player = GameObject.Find("player");
	}

	// Update is called once per frame
	void Update() {
		RemoveFoW(player.transform.position, nearRange, lineOfSightFOW, lineOfSightRange);
	}

	void LateUpdate() {
		// This runs after every Update, so the reveal made this frame is uploaded before ResetFoW
		// restores the visited alpha for the next frame.
		tex.SetPixels(colors);
		tex.Apply(false);

		if(!permanentReveal)
			ResetFoW();
	}

	/// <summary>
	/// Only texels more transparent than notVisibleAlpha are raised, so texels that were never
	/// revealed keep their higher starting alpha.
	/// </summary>
	public void ResetFoW() {
		for(int i = 0; i < colors.Length; i++) {
			if(colors[i].a < notVisibleAlpha) {
				colors[i].a = notVisibleAlpha;
			}
		}
	}

	public void RemoveFoW(Vector3 removePosition, float nearRange, bool lineOfSightFOW = false, float lineOfSightRange = 0) {		

		intNearRange = Mathf.CeilToInt(nearRange);
		intLineOfSightRange = Mathf.CeilToInt(lineOfSightRange);

		if(fowType == FOWType.mesh) {
			int current = 0;

			// Doubling turns world units into tile indices, since tiles are 0.5 units apart; y is
			// negated because rows grow downward.
			int x = Mathf.RoundToInt(removePosition.x * 2);
			int y = Mathf.RoundToInt(-removePosition.y * 2);
			
			Vector2 tilePos = new Vector2(x, y);
			
			for(int yy = y - intNearRange; yy < y + intNearRange + 1; yy++) {
				for(int xx = x - intNearRange; xx < x + intNearRange + 1; xx++) {
					if(yy > -1 && yy < _ySize && xx > -1 && xx < _xSize) {		
						float dist = Vector2.Distance(new Vector2(xx, yy), tilePos);
						if(dist <= nearRange) {
							current = xx + yy * _xSize;

							// Zeroing all six indices makes both triangles of this tile
							// degenerate, so the tile stops drawing and stays removed.
							tris[current * 6 + 0] = 0;
							tris[current * 6 + 1] = 0;
							tris[current * 6 + 2] = 0;
							tris[current * 6 + 3] = 0;
							tris[current * 6 + 4] = 0;
							tris[current * 6 + 5] = 0;
						}
					}
				}
			}

			m.triangles = tris;
		}
		else if(fowType == FOWType.texture) {			
			int current = 0;

			// Doubling gives tiles, overflow shifts into the padding and fowSize groups tiles per
			// texel, e.g. x = 5.25, overflow 4, fowSize 2 gives (10.5 + 4 - 1) / 2 = 6.75, which
			// rounds to 7.
			int x = Mathf.RoundToInt((removePosition.x * 2 + overflow - fowSize / 2) / fowSize);
			int y = Mathf.RoundToInt((-removePosition.y * 2 + overflow - fowSize / 2) / fowSize);

			Vector2 tilePos = new Vector2((removePosition.x * 2 + overflow - fowSize / 2) / fowSize, (-removePosition.y * 2 + overflow - fowSize / 2) / fowSize);

			if(lineOfSightFOW) {
				// World width of one texel: the quad spans _level_x_size * 0.5 + overflow units,
				// e.g. (20 + 4) / 24 = 1.
				float unitPerSquare = (LevelCreator._level_x_size * 0.5f - 0.25f + overflow * 0.5f - (-0.25f - overflow * 0.5f)) / _xSize;

				int raysChecked = 0;
				
				//line of sight
				for(int yy = y - intLineOfSightRange; yy < y + intLineOfSightRange + 1; yy++) {
					for(int xx = x - intLineOfSightRange; xx < x + intLineOfSightRange + 1; xx++) {
						if(yy > -1 && yy < _ySize && xx > -1 && xx < _xSize) {
							float dist = Vector2.Distance(new Vector2(xx, yy), tilePos);

							if(dist <= lineOfSightRange) {
								// World-space centre of texel (xx, yy), measured from the quad's
								// top-left corner with the same offsets CreateMesh uses.
								float posX = -0.25f - (overflow * 0.5f) + xx * unitPerSquare + unitPerSquare / 2;
								float posY = 0.25f - (overflow * -0.5f) - yy * unitPerSquare - unitPerSquare / 2;

								// The row is flipped because SetPixels stores the bottom row first
								// while yy counts from the top, e.g. with 24 by 24 texels, yy = 0
								// and xx = 3 gives 3 + 576 - 24 = 555, in the top row.
								current = xx + colors.Length -  (yy + 1) * _xSize;
								// Fully clear within range * smoothValue and fading to opaque at
								// twice that, e.g. range 4 and smoothValue 0.5 give alpha 0 at
								// distance 1, 0.5 at 3 and 1 at 4.
								float alpha = Mathf.Clamp((dist - lineOfSightRange * smoothValue) / (lineOfSightRange * smoothValue), 0.0f, 1.0f);								
								// Only texels that would become more transparent are raycast,
								// which limits the rays per frame.
								if(colors[current].a > alpha)
								{
									Vector3 squarePos = new Vector3(posX, posY, 0);

									Vector3 removeVector = (removePosition - squarePos);

									float posDist = Vector3.Distance(squarePos, removePosition);

									if(debugRays) {
										Debug.DrawLine(squarePos, removePosition);
										raysChecked++;
									}

									// A texel is revealed only if no wallMask collider lies on the
									// ray from its centre to the reveal position.
									if(Physics.Raycast(squarePos, removeVector, posDist, wallMask) == false) {
										colors[current].a = alpha;
									}
									else if(colors[current].a < alpha) {
										colors[current].a = notVisibleAlpha;
									}
								}
							}
						}	
					}
				}

				if(debugRays)
					Debug.Log(raysChecked);

				//near range
				for(int yy = y - intNearRange; yy < y + intNearRange + 1; yy++) {
					for(int xx = x - intNearRange; xx < x + intNearRange + 1; xx++) {
						if(yy > -1 && yy < _ySize && xx > -1 && xx < _xSize) {
							float dist = Vector2.Distance(new Vector2(xx, yy), tilePos);

							if(dist <= nearRange) {
								current = xx + colors.Length - (yy + 1) * _xSize;
								float alpha = Mathf.Clamp((dist - nearRange * smoothValue) / (nearRange * smoothValue), 0.0f, 1.0f);
								if(colors[current].a > alpha)
									colors[current].a = alpha;
							}
						}
					}
				}
			}					
			else {		
				//near range fow
				for(int yy = y - intNearRange; yy < y + intNearRange + 1; yy++) {
					for(int xx = x - intNearRange; xx < x + intNearRange + 1; xx++) {
						if(yy > -1 && yy < _ySize && xx > -1 && xx < _xSize) {
							float dist = Vector2.Distance(new Vector2(xx, yy), tilePos);
							
							if(dist <= nearRange) {
								current = xx + colors.Length - (yy + 1) * _xSize;
								float alpha = Mathf.Clamp((dist - nearRange * smoothValue) / (nearRange * smoothValue), 0.0f, 1.0f);
								if(colors[current].a > alpha)
									colors[current].a = alpha;
							}
						}
					}
				}
			}			
		}
	}

	Mesh CreateMesh(float width, float height) {
		//create mesh
		m = new Mesh();
		m.name = "ScriptedMesh";

		if(fowType == FOWType.mesh) {
			int xVerts = (LevelCreator._level_x_size + 1) * (LevelCreator._level_y_size + 1);
			
			verts = new Vector3[xVerts];
					
			for(int y = 0; y < LevelCreator._level_y_size + 1; y++) {
				for(int x = 0; x < LevelCreator._level_x_size + 1; x++) {
					// Vertices sit 0.5 units apart, starting half a tile up and left of the origin
					// with rows going down, so tile centres fall on multiples of 0.5.
					verts[y * (LevelCreator._level_x_size + 1) + x] = new Vector3(x* 0.5f - 0.25f, y * (-0.5f) + 0.25f, 0); 
				}
			}
			
			m.vertices = verts;
			
			//mesh UVs
			uvs = new Vector2[xVerts];
			
			for(int y = 0; y < LevelCreator._level_y_size + 1; y++) {
				for(int x = 0; x < LevelCreator._level_x_size + 1; x++) {
					uvs[y * (LevelCreator._level_x_size + 1) + x] = new Vector2(x * 1f / LevelCreator._level_x_size, 1f - y * (1f / (LevelCreator._level_y_size)));
				}
			}
			
			m.uv = uvs;
			
			//triangles
			tris = new int[LevelCreator._level_x_size * LevelCreator._level_y_size * 6];
			
			for(int y = 0; y < LevelCreator._level_y_size; y++) {
				for(int x = 0; x < LevelCreator._level_x_size; x++) {
					// Each tile's two triangles take six consecutive indices at (x + y * X) * 6,
					// the layout RemoveFoW relies on when it clears a tile.
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 0] = x + y * (LevelCreator._level_x_size + 1);
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 1] = x + 1 + y * (LevelCreator._level_x_size + 1);
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 2] = x + (y + 1) * (LevelCreator._level_x_size + 1);
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 3] = x + (y + 1) * (LevelCreator._level_x_size + 1);
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 4] = x + 1 + y * (LevelCreator._level_x_size + 1);
					tris[y * LevelCreator._level_x_size * 6 + x * 6 + 5] = x + 1 + (y + 1) * (LevelCreator._level_x_size + 1);
				}
			}
			
			m.triangles = tris;
			
			m.RecalculateNormals();
		}
		else if(fowType == FOWType.texture) {
			int xVerts = 4;

			verts = new Vector3[xVerts];

			// The quad covers the level plus overflow * 0.5 units on each side, and its top-left
			// corner maps to UV (0, 1).
			verts[0] = new Vector3((-0.25f - overflow * (0.5f)), (0.25f - overflow * (-0.5f)));
			verts[1] = new Vector3((LevelCreator._level_x_size * 0.5f - 0.25f + overflow * (0.5f)), (0.25f - overflow * (-0.5f))); 
			verts[2] = new Vector3((-0.25f - overflow * (0.5f)), (LevelCreator._level_y_size * -0.5f + 0.25f + overflow * (-0.5f)));
			verts[3] = new Vector3((LevelCreator._level_x_size * 0.5f - 0.25f + overflow * (0.5f)), (LevelCreator._level_y_size * -0.5f + 0.25f + overflow * (-0.5f)));

			m.vertices = verts;

			//mesh UVs		
			uvs = new Vector2[xVerts];

			uvs[0] = new Vector2(0, 1);
			uvs[1] = new Vector2(1, 1);
			uvs[2] = new Vector2(0, 0);
			uvs[3] = new Vector2(1, 0);

			m.uv = uvs;

			tris = new int[6];

			tris[0] = 0;
			tris[1] = 1;
			tris[2] = 2;
			tris[3] = 2;
			tris[4] = 1;
			tris[5] = 3;

			m.triangles = tris;

			m.RecalculateNormals();
		}

		return m;
	}
}
