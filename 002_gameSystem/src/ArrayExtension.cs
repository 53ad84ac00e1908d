/*
 * Static helpers give arrays, lists, dictionaries, linked lists and sequences null-tolerant
 * counting, bounds checks, guarded element access, iteration and construction. Most helpers treat
 * a null collection as empty and return zero, false, an empty array or a caller-supplied fallback
 * instead of throwing. Safe passes SafeGet's result, which depends on IsAccess, to SafeCall, so an
 * element is acted on only when its index or key passes the check. MyEnumerable turns single
 * values into sequences, and MyMath clamps numbers into a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ArrayExtension
{
	/// <summary>
	/// Builds num elements with Activator.CreateInstance, so T needs a public parameterless
	/// constructor (value types qualify); a negative num gives an empty array.
	/// </summary>
	public static T[] Create<T>(int num) {
		if( num<0 ) { num=0; }
		T[] ret = new T[num];
		for(int i=0; i<num; ++i) {
			ret[i] = (T)Activator.CreateInstance(typeof(T));
		}
		return ret;
	}

	public static List<T> CreateList<T>(int num) {
		if( num<0 ) { num=0; }
		List<T> ret = new List<T>();
		for(int i=0; i<num; ++i) {
			ret.Add( (T)Activator.CreateInstance(typeof(T)) );
		}
		return ret;
	}

	/// <summary>
	/// Grows by appending newly constructed elements or shrinks by dropping the tail, so existing
	/// items stay in place; resizing a 5-item list to 3 removes 2 items starting at index 3. A null
	/// list is left untouched.
	/// </summary>
	public static void Resize<T>(this List<T> array, int num) {
		if( num<0 ) { num=0; }
		if( array!=null ) {
			var w_num = GetCount(array);
			if( num==0 ) {
				array.Clear();
			} else if( num>w_num ) {
				for(;w_num<num; ++w_num) {
					array.Add( (T)Activator.CreateInstance(typeof(T)) );
				}
			} else if( num<w_num ) {
				array.RemoveRange(num, w_num-num);
			}
		}
	}

	public static int CountIf<T>(this T[] array, Func<T,bool> func) {
		int ret=0;
		if(array==null) { return ret; }
		Array.ForEach(array,(obj)=>{ if(func(obj)){ ++ret; } });
		return ret;
	}
	
	public static int CountIf<T>(this List<T> array, Func<T,bool> func) {
		int ret=0;
		if(array==null) { return ret; }
		array.ForEach((obj)=>{ if(func(obj)){ ++ret; } });
		return ret;
	}

	/// <summary>
	/// Counts matching values and ignores keys; the dictionary is walked as key-value pairs through
	/// the IEnumerable ForEach below.
	/// </summary>
	public static int CountIf<U,T>(this Dictionary<U,T> array, Func<T,bool> func) {
		int ret=0;
		if(array==null) { return ret; }
		array.ForEach((obj)=>{ if(func(obj.Value)){ ++ret; } });
		return ret;
	}

	public static int CountIf<T>(this IEnumerable<T> enm, Func<T,bool> func) {
		int ret = 0;
		if( enm==null ) { return ret; }
		enm.ForEach((obj)=>{ if(func(obj)){ ++ret; } });
		return ret;
	}

	public static void ForEach<T>(this T[] array, Action<T> action) {
		Array.ForEach(array,(obj)=>{ action(obj); });
	}

	public static void ForEach<T>(this IEnumerable<T> enm, Action<T> action) {
		foreach(var i in enm)
		{
			action(i);
		}
	}

	/// <summary>
	/// Pairs elements by position and stops at the shorter sequence, so sequences of 4 and 2 items
	/// call action twice; each step reads both sequences again through ElementAt.
	/// </summary>
	public static void ForEach2<T,U>(this IEnumerable<T> enm, IEnumerable<U> enm2, Action<T,U> action)
	{
		var cnt = Math.Min(enm.Count(),enm2.Count());
		for(int i=0; i<cnt; ++i) {
			action(enm.ElementAt(i),enm2.ElementAt(i));
		}
	}
	
	/// <summary>
	/// Passes each element with its zero-based index, taking the count again on every pass of the
	/// loop.
	/// </summary>
	public static void For<T>(this IEnumerable<T> enm, Action<T,int> action) {
		for(int i=0; i<enm.Count(); ++i)
		{
			action(enm.ElementAt(i),i);
		}
	}

	public static string[] ToStrings<T>(this T[] objectArray) {
		return Array.ConvertAll(objectArray, o => o.ToString());
	}
	public static string Join(this string[] stringArray, string separator = ",") {
		return String.Join(separator, stringArray);
	}
	/// <summary>
	/// Wraps the converted items in brackets and applies format to each one, so with the default
	/// format a list of 1 and 2 yields "[1,2,]", with a comma after every item including the last.
	/// </summary>
	public static string ToString<T>(this List<T> list, Func<T,string> toStr=null, string format="{0},") {
		if( toStr==null ) {
			toStr = (t)=>{return t.ToString();};
		}
		var tailArray = list.Select((p)=>{return toStr(p);}).ToArray();
		var str = new StringBuilder("[");
		foreach(var t in tailArray) {
			str.AppendFormat(format,t);
		}
		str.Append("]");
		return str.ToString();
	}
	
	public static bool IsAccess<T>(this T[] array, int num) {
		if( array==null ) { return false; }
		return (0<=num && num<array.Length) ? true:false;
	}
	/// <summary>
	/// For a two-dimensional array the test uses Length, the element count across both dimensions,
	/// so a 3 by 4 array accepts 0 to 11.
	/// </summary>
	public static bool IsAccess<T>(this T[,] array, int num) {
		if( array==null ) { return false; }
		return (0<=num && num<array.Length) ? true:false;
	}
	public static bool IsAccess<T>(this List<T> array, int num) {
		if( array==null ) { return false; }
		return (0<=num && num<array.Count) ? true:false;
	}
	/// <summary>
	/// Any exception from ContainsKey, such as one for a null key, is reported through
	/// GSYS.ErrorPut and counted as a missing key.
	/// </summary>
	public static bool IsAccess<U,T>(this Dictionary<U,T> array, U num) {
		var result = false;
		if( array==null ) { return false; }
		try {
			result = array.ContainsKey(num);
		} catch(Exception){
			result = false;
			GSYS.ErrorPut("IsAccess Error");
		}
		return result;
	}

	/// <summary>
	/// Returns the index itself when it is valid and defaultVal otherwise; with a 3-element array,
	/// 5 maps to 0.
	/// </summary>
	public static int ChkRng<T>(this T[] array, int num, int defaultVal=0) {
		return array.IsAccess(num) ? num : defaultVal;
	}
	public static int ChkRng<T>(this T[,] array, int num, int defaultVal=0) {
		return array.IsAccess(num) ? num : defaultVal;
	}
	public static int ChkRng<T>(this List<T> array, int num, int defaultVal=0) {
		return array.IsAccess(num) ? num : defaultVal;
	}
	public static U ChkRng<U,T>(this Dictionary<U,T> array, U num, U defaultVal=default(U)) {
		return array.IsAccess(num) ? num : defaultVal;
	}

	public static T SafeGet<T>(this T[] array, int num, T defaultVal=default(T)) {
		return array.IsAccess(num) ? array[num] : defaultVal;
	}
	public static T SafeGet<T>(this List<T> array, int num, T defaultVal=default(T)) {
		return array.IsAccess(num) ? array[num] : defaultVal;
	}
	public static T SafeGet<U,T>(this Dictionary<U,T> array, U num, T defaultVal=default(T)) {
		return array.IsAccess(num) ? array[num] : defaultVal;
	}
	public static void SafeCall<T>(this T obj, Action<T> act) {
		if(obj!=null) {
			act(obj);
		}
	}
	public static V SafeCall<T,V>(this T obj, Func<T,V> func, V defaultVal=default(V)) {
		if(obj!=null) {
			defaultVal = func(obj);
		}
		return defaultVal;
	}
	
	/// <summary>
	/// An out-of-range index gives default(T) from SafeGet, and SafeCall skips only null, so for a
	/// value-type T act still runs with default(T).
	/// </summary>
	public static void Safe<T>(this T[] array, int num, Action<T> act) {
		array.SafeGet(num).SafeCall(act);
	}
	public static void Safe<T>(this List<T> array, int num, Action<T> act) {
		array.SafeGet(num).SafeCall(act);
	}
	public static void Safe<U,T>(this Dictionary<U,T> array, U num, Action<T> act) {
		array.SafeGet(num).SafeCall(act);
	}
	public static V Safe<T,V>(this T[] array, int num, Func<T,V> func, V defaultVal=default(V)) {
		return array.SafeGet(num).SafeCall(func,defaultVal);
	}
	public static V Safe<T,V>(this List<T> array, int num, Func<T,V> func, V defaultVal=default(V)) {
		return array.SafeGet(num).SafeCall(func,defaultVal);
	}
	public static V Safe<U,T,V>(this Dictionary<U,T> array, U num, Func<T,V> func, V defaultVal=default(V)) {
		return array.SafeGet(num).SafeCall(func,defaultVal);
	}


	public static int GetCount<T>(this T[] array) { return array!=null ? array.Length:0; }
	public static int GetCount<T>(this List<T> array) { return array !=null ? array.Count :0; }
	public static int GetCount<U,T>(this Dictionary<U,T> array) { return array !=null ? array.Count :0; }
	public static int GetCount<T>(this LinkedList<T> array) { return array !=null ? array.Count :0; }
	public static int GetCount<T>(this IEnumerable<T> enm) { return enm!=null ? enm.Count() : 0; }

	/// <summary>
	/// A non-null array comes back as the same instance, while the list and dictionary overloads
	/// build new arrays.
	/// </summary>
	public static T[] GetArray<T>(this T[] array) { return array!=null ? array : new T[]{}; }
	public static T[] GetArray<T>(this List<T> array) { return array!=null ? array.ToArray() : new T[]{}; }
	public static T[] GetArray<U,T>(this Dictionary<U,T> array) { return array!=null ? array.Values.ToArray() : new T[]{}; }

	/// <summary>
	/// A null or empty sequence returns aNotFoundReturn, because GetCount counts null as zero.
	/// </summary>
	public static T GetLast<T>(this IEnumerable<T> enm, T aNotFoundReturn = default(T)) {
		var w_cnt = enm.GetCount();
		if( w_cnt>0 ) {
			return enm.ElementAt(w_cnt-1);
		}
		return aNotFoundReturn;
	}
	
	public static void RemoveIf<T>(this LinkedList<T> array, Func<T,bool> aCheckFunc) {
		var node = array.First;
		while(node!=null)
		{
			var w_val = node.Value;
			if(aCheckFunc(w_val))
			{
				// Next is read before Remove, because a removed node no longer links to its
				// successor.
				var w_node = node;
				node = node.Next;
				array.Remove(w_node);
			}
			else
			{
				node = node.Next;
			}
		}
	}

	/// <summary>
	/// Advances the enumerator and, when it passes the end, resets it and moves to the first
	/// element, so repeated calls cycle through the sequence.
	/// </summary>
	public static void Next<T>(this IEnumerator<T> enm) {
		if( enm!=null && !enm.MoveNext() ) {
			enm.Reset();
			enm.MoveNext();
		}
	}
	
	/// <summary>
	/// Filters by aPred when it is given, then picks the match at aFirstPos wrapped by the match
	/// count; with 3 matches, 7 picks index 1. C# remainder keeps the sign, so aFirstPos should be
	/// non-negative.
	/// </summary>
	public static T Choice<T>(this IEnumerable<T> enm, int aFirstPos, Func<T,bool> aPred=null, T aNotFoundReturn=default(T))
	{
		if( enm!=null ) {
			var w_enm = ( aPred==null ) ? enm : enm.Where(aPred);
			var w_cnt = w_enm.Count();
			if(w_cnt>0)
			{
				return w_enm.ElementAt( aFirstPos%w_cnt );
			}
		}
		return aNotFoundReturn;
	}
	
	/// <summary>
	/// Keeps the current pick while aSelectPred(current, candidate) is true and otherwise switches
	/// to the candidate; for 3, 7, 5 with (a,b)=&gt;a&gt;=b the pick goes 3, 7, 7.
	/// </summary>
	public static T PickUp<T>(this IEnumerable<T> enm, Func<T,T,bool> aSelectPred, T aNotFoundReturn = default(T)) {
		if( enm!=null ) {
			var   w_cnt = enm.Count();
			if(w_cnt>0) {
				var w_ret = enm.ElementAt(0);
				foreach(var i in enm.Skip(1)) {
					w_ret = aSelectPred(w_ret,i) ? w_ret : i;
				}
				return w_ret;
			}
		}
		return aNotFoundReturn;
	}
	
	/// <summary>
	/// Here Enum is the name of the type parameter; both values go through Convert.ToUInt64 and
	/// match when they share a set bit, so 6 against 4 is true and 6 against 1 is false.
	/// </summary>
	public static bool IsFlg<Enum>(this Enum aValue,Enum aFlg) {
		return ( 0 != ( Convert.ToUInt64(aValue) & Convert.ToUInt64(aFlg) ) ) ? true : false;
	}

	public static bool IsFlg(this int aValue, int aFlg) {
		return (0!=(aValue & aFlg)) ? true:false;
	}
}

/// <summary>
/// These iterators are deferred, so aFunc runs only when the sequence is enumerated, once for each
/// enumeration.
/// </summary>
public static class MyEnumerable {
	public static IEnumerable<T> SelectOne<T>(Func<T> aFunc) { yield return aFunc(); }
	public static IEnumerable<T> SelectOne<A,T>(this A aAry, Func<A,T> aFunc) { yield return aFunc(aAry); }
	public static IEnumerable<T> SelectMe<T>(this T aThis) { yield return aThis; }
}

public static class MyMath {
	/// <summary>
	/// Raises aNum to at least aMin, then caps the result at aMax; within 0..3, 5 gives 3 and -2
	/// gives 0, and when aMin is above aMax the result is aMax.
	/// </summary>
	public static int MinMax(this int aNum, int aMin, int aMax) {
		return ( aMax > ( aNum > aMin ? aNum : aMin ) ) ? ( aNum > aMin ? aNum : aMin ) : aMax;
	}
	public static float MinMax(this float aNum, float aMin, float aMax) {
		return ( aMax > ( aNum > aMin ? aNum : aMin ) ) ? ( aNum > aMin ? aNum : aMin ) : aMax;
	}
}
