/*
 * A float interval from min to max, editable in the inspector.
 */
[System.Serializable]
public class NoRange
{
	public float min;
	public float max;

	public NoRange()
	{
	}

	public NoRange(float inMin, float inMax)
	{
		min = inMin;
		max = inMax;
	}
}
