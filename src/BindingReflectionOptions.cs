/*
 * Resolves a dotted member path such as "a.b" against an object through its public fields and
 * properties, then reads or writes the final member as text. Get walks the path recursively and
 * returns an instance whose Parent is the object that owns the last member, so GetValue and
 * SetValue act on that object.
 */
using UnityEngine;
using System;
using System.Reflection;

public class BindingReflectionOptions
{

	public FieldInfo Field;
	public PropertyInfo Property;
	public System.Object  Parent;
	
	public static BindingReflectionOptions Get(object Obj, string Value) {
		
		
		BindingReflectionOptions BRO = new BindingReflectionOptions();
		
	
		if (Obj == null)
			return null;
		BRO.Parent = Obj;
		
		
		string ChildPath=string.Empty;
		
		Type Target= Obj.GetType();

        // Splits at the first dot only: "a.b.c" looks up "a" here and passes "b.c" to the
        // recursive call on the value of a.
        int Dot = Value.IndexOf(".");
        if (Dot > -1) {
            ChildPath=Value.Substring(Dot+1);
            Value=   Value.Substring(0,Dot);
            Debug.LogWarning("Attempting To Locate Member "+Value+" With Children "+ChildPath);
        }
		
		// Find Property
		FieldInfo[] Fields =Target.GetFields();
		
		foreach (FieldInfo fi in Fields) {
			if (fi.Name==Value) {
				BRO.Field=fi;
				break;
			}
		}
		
		// A field wins over a property of the same name; properties are searched only when no
		// field matched.
		if (BRO.Field==null) {
	
			PropertyInfo[] Properties=Target.GetProperties();
			foreach (PropertyInfo Property in Properties)
			{
				if (Property.Name == Value) {
					BRO.Property=Property;
					break;
				}
			}
		}

        // A missing name anywhere in the path, or a null value part way along it, makes the whole
        // lookup return null.
        if (BRO.Field == null && BRO.Property == null)
        {
            return null;
        }


        if (ChildPath != string.Empty) {

            if (BRO.Field != null)
                return Get(BRO.Field.GetValue(Obj), ChildPath);
            else
                return Get(BRO.Property.GetValue(Obj, null), ChildPath);
        }

		return BRO;
	}
	
    public static System.Object GetCompatibleObject(Type T, string S)
    {
        return BindingDetail.GetCompatibleObject(T, S);
    }

	public string GetValue() {
		
		if (Field!=null)
			return Field.GetValue(Parent).ToString();
		else
			return Property.GetValue(Parent,null).ToString();
		
	}
	
	public void SetValue(string S) {
		
		if (Field!=null)
			Field.SetValue(Parent,GetCompatibleObject(Field.FieldType,S));
		else
			Property.SetValue(Parent,GetCompatibleObject(Property.PropertyType,S),null);
		
	}
	
}
