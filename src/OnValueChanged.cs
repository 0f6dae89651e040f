/// <summary>
/// Callback that receives a new float value after it changes.
/// </summary>
public delegate void OnValueChanged(float newValue);
