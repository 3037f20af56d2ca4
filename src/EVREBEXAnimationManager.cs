/*
 * Plays one legacy Animation clip at a time by advancing its normalized time from real time, so
 * playback goes on even when Time.timeScale is zero.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class EVREBEXAnimationManager : MonoBehaviour {
	private float _timeAtLastFrame = 0f;
    private float _timeAtCurrentFrame = 0f;
    private float deltaTime = 0f;
    private AnimationState _currState=null;
    
	private bool isPlaying = false;
	private float _accumTime = 0f;	

	void Awake () {
		// The first frame's delta counts from here, not from startup.
		_timeAtLastFrame = Time.realtimeSinceStartup;
	}

	void Update () {
		_timeAtCurrentFrame = Time.realtimeSinceStartup;
        deltaTime = (_timeAtCurrentFrame - _timeAtLastFrame);
        _timeAtLastFrame = _timeAtCurrentFrame;
		if(isPlaying){
			AnimationUpdate();
		}
	}
	
	void AnimationUpdate(){
		_accumTime += deltaTime;
        _currState.normalizedTime = _accumTime / _currState.length;
		if(_currState.normalizedTime > 1.05f)
			_currState.normalizedTime = 1.05f;
					
		// The clip is held at 1.05 normalized time, just past its end, before OnAnimationCompleted
		// runs and playback stops.
		if(_currState.normalizedTime >= 1.05f){
			OnAnimationCompleted();
			_currState.enabled = false;
			isPlaying = false;
		}
	}	
	
	/// <summary>
	/// Restarts from zero and disables the previous state so only the requested clip has weight;
	/// ClampForever holds its last pose.
	/// </summary>
	public void PlayAnimation(string animationName){
		_accumTime = 0f;
		
		if(_currState)
			_currState.enabled = false;
        _currState = animation[animationName];
        _currState.weight = 1;
		_currState.blendMode = AnimationBlendMode.Blend;
        _currState.wrapMode = WrapMode.ClampForever;
        _currState.normalizedTime = 0;
        _currState.enabled = true;
		isPlaying = true;
    }

	internal void OnAnimationCompleted(){
	}
}
