/*
 * Fills objects from loosely typed dictionary and list data by reflection. toObject walks a
 * target's public properties and fields, looks each name up in the dictionary and passes the found
 * value to convertObject, which recurses back into toObject for nested dictionaries and array
 * elements. Conversion failures are logged per member and do not stop the rest from being filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class Util {

    public Util() { }

    /// <summary>
    /// Converts one value to type t: the same type is returned as is, enums are parsed or cast,
    /// dictionaries become new instances of t, lists become arrays, and anything else goes through
    /// Convert.ChangeType. A null value throws here, because its type is read first.
    /// </summary>
    public static object convertObject(object value, System.Type t)
    {
        System.Type type = value.GetType();
        if (t.Equals(type)) {

            return value;
        }

        if (t.IsEnum) {

            // Strings are matched to enum names ignoring case; numbers are taken as the underlying
            // value, e.g. 2 gives the member valued 2.
            if (value is string )
                return Enum.Parse(t, (string)value, true);
            else
                return System.Enum.ToObject(t, value);

        } else if ( value is Dictionary<string,object>){

            // t needs a parameterless constructor for Activator.CreateInstance.
            value = toObject(
                    System.Activator.CreateInstance(t), 
                    value as Dictionary<string,object>
                );

        } else if (value is List<object>      ) {

            if (!t.IsArray) throw new System.InvalidCastException();

            var list = value as List<object>;

            // An empty list yields null instead of an empty array.
            if (list == null || list.Count == 0) {

                value = null;
                
            } else {
	      
	      value = System.Activator.CreateInstance(t, new object[] { list.Count } );

	      var arrayElemType = t.GetElementType();
	      // Only class elements other than string are rebuilt from nested dictionaries; other
	      // elements are copied over unchanged first.
	      if (arrayElemType.IsClass &&  ! arrayElemType.Equals(typeof(string))){
		  
		  var tempList= new List<object>();

		  foreach ( var o in list ){

		      if ( o is Dictionary<string, object> ){
			  
			  tempList.Add(toObject(System.Activator.CreateInstance(arrayElemType), o as Dictionary<string, object>));

		      } else 
			  tempList.Add(o);
		  }
		  list = tempList;
	      }

	      for(int i = 0; i< list.Count; i++){

		  object arrVal = null;
		  
		  try {
		      
		      object tempVal = list[i];

		      // Continue still runs the finally block, so each slot is written: null becomes an
		      // empty string in string arrays and stays null otherwise.
		      if ( tempVal == null){
			  if ( arrayElemType == typeof(string))
			      arrVal = string.Empty;
			  else
			      arrVal = null; //We don't support null object array.
			  continue;
		      }

		      var temptype = tempVal.GetType();

		      if ( arrayElemType.Equals(temptype) ){
			  
			  arrVal = tempVal;
			  continue;
		      }

		      // E.g. a long 5 stored into an int[] becomes the int 5.
		      arrVal = System.Convert.ChangeType(tempVal, arrayElemType);
		      continue;

		  } finally {
		      ((Array)value).SetValue(arrVal, i);		//This always set because it at default have a value.
		  }
	      }
            }
            
        } else {
            value = System.Convert.ChangeType(value, t);
        }

        return value;
    }


    /// <summary>
    /// Uses target's runtime type, not T, and returns null when dict is null. Properties are filled
    /// before fields.
    /// </summary>
    public static T toObject<T>(T target, Dictionary<string, object> dict) where T : class
    {
        if (dict == null) return null;

        System.Type type = target.GetType();

        var properties = type.GetProperties();
        foreach (var info in properties) {

            string name = info.Name;
            object value;
            if (dict.TryGetValue(name, out value)) {
                try {
                    value = convertObject(value, info.PropertyType);
                    info.SetValue(target, value, null);
                } catch (Exception e) { Debug.LogException(e); }
            }
        }

        var fields = type.GetFields();
        foreach (var info in fields) {
            string name = info.Name;
            object value;
            if (dict.TryGetValue(name, out value)) {
                try {
                    // Null field values are skipped so the field keeps its default; null property
                    // values reach convertObject and end in a logged exception.
                    if (value == null) continue;
                    value = convertObject(value, info.FieldType);
                    info.SetValue(target, value);
                }
                catch (Exception e) {
                    Debug.LogError(typeof(T));
                    Debug.LogError(value);
                    Debug.LogError(info.Name);
                    Debug.LogError(info.FieldType);
                    Debug.LogError(name + " : " + e);
                    Debug.LogError(e.StackTrace);
                }
            }
        }
        return target;
    }


    /// <summary>
    /// 帶入物件為預設值的物件, 透過 dict 解析物件值並目標物件
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="dict">Dict.</param>
    public static object toObject(object target, Dictionary<string, object> dict)
    {
        // Same filling as the generic overload, with shorter error logging for fields.
        if (dict == null) return null;

        Type type = target.GetType();
        PropertyInfo[] properties = type.GetProperties();
        foreach (var info in properties)
        {
            string name = info.Name;
            object value;
            if (dict.TryGetValue(name, out value))
            {
                try
                {
                    value = convertObject(value, info.PropertyType);
                    info.SetValue(target, value, null);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        FieldInfo[] fields = type.GetFields();

        foreach (var info in fields)
        {
            string name = info.Name;
            object value;
            if (dict.TryGetValue(name, out value))
            {
                try
                {
                    if (value == null) { Debug.Log(null); continue; }
                    value = convertObject(value, info.FieldType);
                    info.SetValue(target, value);
                }
                catch (Exception e)
                {
                    Debug.LogError(name + " : " + e);
                    Debug.LogError(e.StackTrace);
                }
            }
        }

        return target;
    }

}
