/*
 * Copies and compares objects through reflection over their public fields. Duplicate, the two
 * static Duplicate overloads and Copy all end in SetData. SetData walks the source's public fields
 * and writes each into the target through the same FieldInfo, so the target must have those
 * fields. Class-typed fields, and class elements of reference-type arrays, are rebuilt as new
 * objects and filled recursively. CheckModyfied walks the same field structure through
 * CheckObjectModyfied and reports whether any compared value differs.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

// 機能　　　　　 : 汎用オブジェクトクラス

public class ObjectUtil<T> where T : new()
{
    // 最低限コンストラクタは置いておく
    public ObjectUtil()
    {
    }

    /// <summary>
    /// 複製
    /// </summary>

    public T Duplicate()
    {
        // For a value type, default(T) is already a usable instance, so new T() runs only for
        // reference types.
        T dupli = default(T) != null ? default(T) : new T(); 			// 複製先

        // Boxing first lets SetData's reflective writes land on this one boxed copy; passing dupli
        // directly would box a temporary copy, and its changes would be lost. The unbox below
        // returns the filled copy.
        object boxed = dupli;
        // The source is this instance, so the fields copied are those of its runtime type, which
        // the new T must also have.
        ObjectUtil<T>.SetData(boxed, this);

        return (T)boxed;
    }

    /// <summary>
    /// 複製1
    /// </summary>

    public static T Duplicate(T obj)
    {
        T dupli = default(T) != null ? default(T) : new T();			// 複製先

        object boxed = dupli;
        ObjectUtil<T>.SetData(boxed, obj);

        return (T)boxed;
    }

    /// <summary>
    /// 複製2
    /// </summary>

    public static T Duplicate<K>(K obj) where K : new()
    {
        T dupli = default(T) != null ? default(T) : new T();			// 複製先

        object boxed = dupli;
        // Fields are read from obj's runtime type and written with the same FieldInfo, so this
        // works only if T declares or inherits every public field of that type. A null obj leaves
        // the fresh T untouched.
        ObjectUtil<T>.SetData(boxed, obj);

        return (T)boxed;
    }

    /// <summary>
    /// コピー
    /// </summary>

    public void Copy(T obj)
    {
        // Overwrites this instance's fields with obj's public field values; a null obj changes
        // nothing.
        ObjectUtil<T>.SetData(this, obj);
    }

    /// <summary>
    /// データ設定
    /// </summary>

    static void SetData(object src1, object set_data)
    {
        // A null source leaves the target as it is, and the recursive calls below rely on this
        // when a source field or element is null.
        if (set_data == null)
            return;

        // GetFields() with no flags returns only public fields, so private and protected state is
        // never copied.
        foreach (var setField in set_data.GetType().GetFields())
        {
            if (setField.FieldType.IsArray)
            {
                Array raw_elem = setField.GetValue(set_data) as Array;
                // Arrays of value types such as int[] are not object[], so a plain Clone copies
                // them fully. Arrays of reference types such as string[] pass the object[] test
                // through array covariance and go on below.
                if (raw_elem != null && !(raw_elem is object[]))
                {
                    setField.SetValue(src1, raw_elem.Clone());
                    continue;
                }

                object[] src_elem = null;

                // The "as object[]" cast gives null for arrays of value types such as int[], so
                // those arrays are cloned above instead.
                object[] get_elem = setField.GetValue(set_data) as object[];

                if (get_elem != null)
                {
                    // Clone makes a new array holding the same element references, and the loop
                    // below replaces class elements with copies. A null source array leaves the
                    // target field null.
                    src_elem = get_elem.Clone() as object[];
                }

                setField.SetValue(src1,src_elem);

                object[] set_elem = setField.GetValue(set_data) as object[];
                // This reads back the array just stored, so src1_elem and src_elem are the same
                // array.
                object[] src1_elem = setField.GetValue(src1) as object[];

                if (set_elem == null)
                    continue;

                for (var cnt = 0; cnt < set_elem.Length; cnt++)
                {

                    if (set_elem[cnt] != null)
                    {
                        if (set_elem[cnt].GetType().IsClass && set_elem[cnt].GetType() != typeof(string) && set_elem[cnt].GetType() != typeof(UnityEngine.Object))
                        {
                            // Activator.CreateInstance needs a parameterless constructor on the
                            // element's runtime type, and the copy keeps that runtime type rather
                            // than the array's element type.
                            object new_data = Activator.CreateInstance(set_elem[cnt].GetType());
                        src_elem[cnt] = new_data;
                            // Class elements are copied into these new objects; strings and other
                            // elements stay shared with the source.
                            ObjectUtil<T>.SetData(src1_elem[cnt], set_elem[cnt]);
                        }
                    }
                }
            }
            else if (setField.FieldType.IsClass && setField.FieldType != typeof(string) && setField.FieldType != typeof(UnityEngine.Object))
            {
                // A new object replaces the target field even when the source field is null,
                // because SetData then returns at once, so the target ends with an empty instance
                // rather than null. The declared field type needs a public parameterless
                // constructor.
                object new_data = Activator.CreateInstance(setField.FieldType);

                setField.SetValue(src1, new_data);

                // Dictionary entries and list items are added as the same references, not copies,
                // so these collections share their contents with the source.
                if (new_data is IDictionary && setField.GetValue(set_data) is IDictionary)
                    foreach (DictionaryEntry entry in (IDictionary)setField.GetValue(set_data))
                        ((IDictionary)new_data).Add(entry.Key, entry.Value);
                else if (new_data is IList && setField.GetValue(set_data) is IList)
                    foreach (var item in (IList)setField.GetValue(set_data))
                        ((IList)new_data).Add(item);

                // Then the source object's public fields are copied into the new object
                // recursively.
                ObjectUtil<T>.SetData(new_data, setField.GetValue(set_data));
            }
            else
            {
                // Value types, strings and fields declared exactly as UnityEngine.Object are
                // assigned directly: structs arrive as copies and the others as shared references.
                setField.SetValue(src1, setField.GetValue(set_data));
            }
        }
    }


    /// <summary>
    /// 変更チェック
    /// </summary>

    public bool CheckModyfied(T data)
    {
        return CheckObjectModyfied(this, data);
    }

    /// <summary>
    /// 変更チェック
    /// </summary>

    bool CheckObjectModyfied(object src1, object src2)
    {
        // A null on either side counts as no change, so a field that went from null to an object,
        // or back, is not reported.
        if (src1 == null || src2 == null)
            return false;

        // Fields come from src2's runtime type and are read from src1 with the same FieldInfo, so
        // src1 must have them too. The first difference found returns true at once.
        foreach (var field in src2.GetType().GetFields())
        {
            if (field.FieldType == typeof(string))
            {
                if ((string)field.GetValue(src1) != (string)field.GetValue(src2))
                {
                    return true;
                }
            }
            else if (field.FieldType == typeof(int))
            {
                if ((int)field.GetValue(src1) != (int)field.GetValue(src2))
                {
                    return true;
                }
            }
            else if (field.FieldType == typeof(long))
            {
                if ((long)field.GetValue(src1) != (long)field.GetValue(src2))
                {
                    return true;
                }
            }
            else if (field.FieldType == typeof(float))
            {
                // Floats are compared exactly, so any rounding difference counts as a change.
                if ((float)field.GetValue(src1) != (float)field.GetValue(src2))
                {
                    return true;
                }
            }
            else if (field.FieldType == typeof(bool))
            {
                if ((bool)field.GetValue(src1) != (bool)field.GetValue(src2))
                {
                    return true;
                }
            }
            else if (field.FieldType.IsArray)
            {
                // Arrays of value types such as int[] give null here and are skipped, as is any
                // field where either array is null.
                object[] src_elem = field.GetValue(src1) as object[];
                object[] set_elem = field.GetValue(src2) as object[];

                if (src_elem == null || set_elem == null)
                    continue;

                for (var cnt = 0; cnt < set_elem.Length; cnt++)
                {
                    // String elements are compared by value. Any other element is compared field
                    // by field, where a null on either side counts as unchanged.
                    if (set_elem[cnt] is string || src_elem[cnt] is string)
                    {
                        if (!Equals(src_elem[cnt], set_elem[cnt]))
                            return true;
                        continue;
                    }

                    bool ret = CheckObjectModyfied(src_elem[cnt], set_elem[cnt]);

                    // 変更があったら処理を抜ける
                    if (ret == true)
                        return true;
                }
            }
            else if (field.FieldType.IsClass)
            {
                // Other class fields are compared recursively. Value-type fields not listed above,
                // such as double, enums or structs, fall through every branch and are not
                // compared.
                if (CheckObjectModyfied(field.GetValue(src1), field.GetValue(src2)))
                    return true;
            }
        }

        return false;
    }
}
