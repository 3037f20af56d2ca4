/*
 * Shrinks the object's uniform scale from a value given through SetCurrentValue down to _destValue
 * at 0.9 units per second, then stops changing it.
 */
using UnityEngine;

public class ZoomElement : MonoBehaviour 
{
    public float _destValue;
    private float _currentValue;

    void Start()
    {
        _currentValue = _destValue;
    }

    void Update()
    {
        // Only shrinking is handled: a value set below _destValue jumps to _destValue on the next
        // frame.
        if (_currentValue != _destValue)
        {
            _currentValue -= Time.deltaTime * 0.9f;

            // A step past _destValue is clamped before the scale is set.
            if (_currentValue < _destValue)
            {
                _currentValue = _destValue;
            }
            transform.localScale = new Vector3(_currentValue, _currentValue, _currentValue);
        }
    }

    public void SetCurrentValue(float input)
    {
        _currentValue = input;
    }
}
