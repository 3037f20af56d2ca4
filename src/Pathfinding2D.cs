/*
 * Keeps a list of waypoints from this object to the object found at /player. Awake starts a
 * self-rescheduling coroutine that refreshes the list through the Pathfinder2D singleton. Move and
 * GetMoveDirection consume waypoints from the front, removing each one as it is reached. Clearing
 * _enabled stops path requests and movement, and ends the coroutine on its next run.
 */
using UnityEngine;
using System.Collections;

public class Pathfinding2D : MonoBehaviour {
	private bool _enabled = true;
	// Set while the repath loop that Awake starts is still scheduled.
	private bool _repathing = true;
	public bool JS; // is this object on JS to C# translation
	public float _speed;
	public Transform _player;
	public System.Collections.Generic.List<Vector3> path = new System.Collections.Generic.List<Vector3>();

	void Awake () {
		_player = transform.Find("/player");
		StartCoroutine(UpdatePath(0.1f));
	}

	void Update()
	{
		for(int i = 1; i< path.Count; i++)
		{
			Vector3 v1 = new Vector3(path[i-1].x,path[i-1].y,path[i-1].z);
			Vector3 v2 = new Vector3(path[i].x,path[i].y,path[i].z);

			Debug.DrawLine(v1,v2,Color.red);
		}
	}

	public IEnumerator UpdatePath (float _timer) {
		yield return new WaitForSeconds(_timer);
		// The next wait grows with distance to the player: at 10 units it is 0.1 + 10*0.12 = 1.3
		// seconds.
		_timer = 0.1f + Vector3.Distance(transform.position,_player.position)*0.12f;
		FindPath(transform.position,_player.position);
		// When disabled, the loop ends here and sets _repathing to false, so a later
		// SetEnabled(true) can start it again.
		if(_enabled)
		{
			StartCoroutine(UpdatePath(_timer));
		}
		else
		{
			path.Clear();
			_repathing = false;
		}

	}

	public void FindPath(Vector3 startPosition, Vector3 endPosition)
	{
		if(!_enabled) return;
		path.Clear();
		EnemyBasicSkills _enemySkills;
		_enemySkills = GetComponent<EnemyBasicSkills>();
		// Digging or raging enemies search the size 0 grid. Others use the size 2 grid, which also
		// blocks tiles next to an obstacle.
		if(_enemySkills._dig || _enemySkills._rage)
		{
			Pathfinder2D.Instance.FindPath(startPosition,endPosition,ref path,0);
		}
		else
		{
			Pathfinder2D.Instance.FindPath(startPosition,endPosition,ref path,2);
		}
	}
	
	public void Move()
	{
		if(!_enabled) return;
		if(path.Count > 0)
		{
			// The object steps only while the first waypoint is under 2 units away; a farther
			// waypoint leaves it standing.
			if(Vector3.Distance(transform.position,path[0])<2.0f)
			{
				transform.position = Vector3.MoveTowards(transform.position,path[0],Time.deltaTime*_speed);
				transform.GetComponent<EnemyBasicSkills>().LookToPos(path[0],transform.position);
			}
			if(Vector3.Distance(transform.position, path[0])<0.1f)
			{
				path.RemoveAt(0);
			}
		}
	}

	public Vector2 GetMoveDirection()
	{
		Vector2 v = Vector2.zero;
		if(path.Count > 0)
		{
			if(Vector3.Distance(transform.position,path[0])<2.0f)
			{
				transform.GetComponent<EnemyBasicSkills>().LookToPos(path[0],transform.position);
				v = new Vector2(path[0].x-transform.position.x,path[0].y-transform.position.y).normalized;
			}
			// A waypoint counts as reached within 0.3 units here, looser than Move's 0.1. The
			// direction is then recomputed toward the next waypoint.
			if(Vector3.Distance(transform.position, path[0])<0.3f)
			{
				path.RemoveAt(0);
				if(path.Count > 0)
				{
					//this may be better code
					v = new Vector2(path[0].x-transform.position.x,path[0].y-transform.position.y).normalized;
				}
			}
		}
		return v;
	}

	public void SetEnabled( bool input)
	{
		_enabled = input;
		// Restarts only a stopped loop; a loop still waiting sees the flag itself.
		if(input && !_repathing)
		{
			_repathing = true;
			StartCoroutine(UpdatePath(0.1f));
		}
	}
}
