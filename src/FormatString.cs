/*
 * On each left click, drops the last decimal digit of a and logs the result with thousands
 * separators. Start logs a and c and whether their decimal strings are equal. convertNumber turns
 * a count into a short label.
 */
using UnityEngine;

public class FormatString : MonoBehaviour {
	public long a = 123456789;
	public long b;
	public string last;
	public long c = 123456789;
	public string current = string.Empty;
	// Use this for initialization
	void Start () {
		Debug.Log (System.Convert.ToString (a));
		Debug.Log(System.Convert.ToString (c));
		Debug.Log (Compare (System.Convert.ToString (a),System.Convert.ToString (c)));
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			current = a.ToString ();
			if (current.Length == 0) {
				return;
			}
			// A single digit only logs "0" and leaves a unchanged, so later clicks keep logging
			// "0".
			if (current.Length == 1) {
				current = "0";
			} else {
				// 123456789 becomes 12345678, which is logged as "12,345,678".
				current = current.Trim ().Substring (0, current.Length - 1);
				a = long.Parse (current);
				current = _toPrettyString (a);
			}
			Debug.Log (current);
		}
	}

	public string _toPrettyString(long number)
	{
		string s = string.Empty;
		if (number != 0) {
			// 1234567 gives "1,234,567" and 5 gives "5"; zero is handled apart.
			s = string.Format ("{0:#,0}", number);
		} else {
			s = "0";
		}
		return s;
	}

	public string convertNumber(long number)
	{
		string s = string.Empty;
		long thousands = 0;
		if (number < 1000 && number >=0) {			
			s = number.ToString ();
		} else {
			if (number < 10000 && number >=1000) { 
				string digits = number.ToString ();
				// Only for 1000 to 9999: 4321 gives "4" plus "," plus "321", so "4,321".
				s = ((long)(number / 1000f)).ToString ()+ "," + digits.Substring (1, digits.Length-1);
			} else {
				// Integer division drops the remainder, so 12345 gives "12K"; negative inputs also
				// land here, and -5 gives "0K".
				thousands = number / 1000;
				s = _toPrettyString (thousands)+"K";
			}
		}
		return s;
	}

	bool Compare(string s1, string s2)
	{
		// True only when string.Compare returns 0, meaning the two strings sort as equal.
		return string.Compare (s1, s2)==0;
	}
}
