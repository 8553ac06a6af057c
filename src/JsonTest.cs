/*
 * Maps a hand-written JSON object onto TestObj with LitJson at Start and logs the result, testing
 * how strings, numbers and null fill bool, int, double, float and array fields.
 */
using LitJson;
using UnityEngine;

public class JsonTest: MonoBehaviour
{
    private void Awake()
    {
    }

    void Start()
    {
		// There is no "f1" key, so f1 keeps its default of 0, and "f" appears twice, once as a
		// number and once as a string.
		var temp = JsonMapper.ToObject<TestObj>(@"{
	        ""b1"":""0"",
	        ""b2"":""1"",
	        ""b3"":""False"",
	        ""b4"":""tRue"",
	        ""b5"":0,
	        ""b6"":2,
	        ""i"":1,
	        ""d1"":1.2,
	        ""d2"":""1.2"",
	        ""f"":1.3,
	        ""f"":""1.3"",
            ""skills"":null,
            ""spoints"":""1""
        }");
		Debug.LogError(temp.ToString());
    }

}

public class TestObj
{
    public bool b1;

    public bool b2;

    public bool b3;

    public bool b4;

    public bool b5;

    public bool b6;

    public int i;

    public double d1;

    public double d2;

    public float f;

    public float f1;

    public int[] skills;

    public float spoints;

    public override string ToString()
    {
        // Argument 11 is the skills length and argument 12 is spoints, which matches the
        // placeholders even though they are out of order; a null skills array prints as length 0.
        return string.Format("b1: {0}, b2: {1}, b3: {2}, b4: {3}, b5: {4}, b6: {5}, d1: {6}, d2: {7}, f: {8}, f1: {9}, i: {10}, spoints: {12}, skills.length: {11}",  b1, b2, b3, b4, b5, b6, d1, d2, f, f1, i, skills == null ? 0 : skills.Length, spoints);
    }
}
