/*
 * Builds scene objects in code through reflection. Go turns a slash path into nested objects and
 * reuses any that already exist; Add puts a component on one and hands each name/value pair to
 * Set, which finds the field up the class chain and reshapes the value with Convert. Add records
 * every component in built, and Set records in leftEmpty every field it was given null for. Fill
 * later walks built and asks Default for a value for each serialized field not in leftEmpty, which
 * may create child objects, blank assets or nested serializable instances. A null must therefore
 * be set before Fill runs if it is to stay null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What a scene file does: creates objects by path, adds components and sets their serialized fields by name,
// and gives every serialized field it does not name the value Unity's serializer would (empty lists, arrays,
// strings and [Serializable] classes; a child object for a reference to a plain engine part), unless it names it as empty.
public static partial class Scene
{
    /// <summary>
    /// Every component passed through Add, in call order. A component added twice is listed twice,
    /// and its second visit in Fill keeps the values the first visit filled.
    /// </summary>
    static readonly List<Component> built = new List<Component>();
    static readonly HashSet<(object, string)> leftEmpty = new HashSet<(object, string)>();   // set to null by the scene
    /// <summary>
    /// Includes non-public members, so private [SerializeField] fields are found.
    /// </summary>
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// A scene root is the first parentless scene object with that name, or a new object if there
    /// is none, so two paths with the same first part share one root.
    /// </summary>
    static GameObject Root(string name, bool prefab)
    {
        if (prefab) return Host.Prefab(name);
        return Host.SceneObjects.FirstOrDefault(g => g.transform.parent == null && g.name == name) ?? new GameObject(name);
    }

    // "Canvas/MainMenu/Play": finds or creates each part of the path under its parent.
    public static GameObject Go(string path, bool active = true, string tag = null)
    {
        return Go(null, path, active, tag);
    }

    /// <summary>
    /// Only the first part of a parentless path is looked up among roots. Later parts search the
    /// current object's children, where the last child with a matching name wins; a missing child
    /// is created at local origin, so it sits at its parent's position until At moves it. The tag
    /// and the inactive state apply only to the last object, and active = true never reactivates an
    /// object that is already inactive.
    /// </summary>
    public static GameObject Go(GameObject parent, string path, bool active = true, string tag = null)
    {
        GameObject go = parent;
        foreach (string part in path.Split('/'))
        {
            Transform found = null;
            if (go == null) { go = Root(part, false); continue; }
            for (int i = 0; i < go.transform.childCount; i++)
                if (go.transform.GetChild(i).name == part) found = go.transform.GetChild(i);
            if (found == null)
            {
                GameObject child = new GameObject(part);
                child.transform.SetParent(go.transform, false);
                found = child.transform;
            }
            go = found.gameObject;
        }
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string name) { return Host.Prefab(name); }

    /// <summary>
    /// Sets the world position, not the local one, so every coordinate in the scene files is a
    /// world coordinate, even for children.
    /// </summary>
    public static GameObject At(this GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    // Adds T and sets the named fields: Add<X>(go, "field", value, "other", value2).
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // An existing T is reused, so a second Add on one object sets fields on the same
        // component.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Arguments come in name/value pairs; the i + 1 bound ignores an odd trailing name.
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        built.Add(c);
        return c;
    }

    /// <summary>
    /// Looks at the runtime class first and then each base class, one level at a time. A private
    /// base field is still found, and a derived field hides a base field of the same name. Throws
    /// MissingFieldException when no level declares the name.
    /// </summary>
    public static void Set(object target, string name, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, Convert(value, f.FieldType));
            if (value == null) leftEmpty.Add((target, name));
            return;
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>
    /// Null and values already of the field's type pass through. A GameObject given for a component
    /// field becomes that object's component of the field's type. A non-string sequence becomes a
    /// typed array, each item converted the same way, and is passed to the collection's constructor
    /// when the field is not an array. Numbers become enums by value, and anything else goes
    /// through ChangeType, so an int 5 set on a float field arrives as 5f.
    /// </summary>
    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (value is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
        if (value is IEnumerable e && !(value is string))
        {
            Type el = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            object[] items = e.Cast<object>().Select(x => Convert(x, el)).ToArray();
            Array arr = Array.CreateInstance(el, items.Length);
            Array.Copy(items, arr, items.Length);
            if (type.IsArray) return arr;
            return Activator.CreateInstance(type, arr);
        }
        if (type.IsEnum) return Enum.ToObject(type, value);
        return System.Convert.ChangeType(value, type);
    }

    public static Text Text(string path, string text = "")
    {
        Text t = Add<Text>(Go(path));
        t.text = text;
        return t;
    }

    // A button bound to what the scene's onClick would call.
    public static Button Button(string path, UnityEngine.Events.UnityAction onClick, bool active = true)
    {
        Button b = Add<Button>(Go(path, active));
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Engine types that Default fills by creating a child named after the field and putting the
    /// component on it. The test is an exact type match, so a field typed as an unlisted subclass
    /// is not filled this way.
    /// </summary>
    static readonly Type[] parts = { typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(Slider), typeof(Animator),
        typeof(AudioSource), typeof(ParticleSystem), typeof(Camera), typeof(Rigidbody), typeof(MeshRenderer), typeof(SkinnedMeshRenderer),
        typeof(SpriteRenderer), typeof(TrailRenderer), typeof(Renderer), typeof(RectTransform), typeof(Transform) };

    // Unity's defaults for every serialized field the scene leaves unset.
    static void Fill()
    {
        for (int i = 0; i < built.Count; i++)
        {
            Component c = built[i];
            // Stops at the first class from Component's own assembly, so only fields declared by
            // game classes are filled.
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && !leftEmpty.Contains((c, f.Name))) f.SetValue(c, Default(c.gameObject, f.Name, f.FieldType, f.GetValue(c)));
        }
    }

    static bool Serialized(FieldInfo f)
    {
        return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);
    }

    /// <summary>
    /// A value already present is kept, and the members of serializable elements are filled in.
    /// Only an empty value is replaced, and Unity objects are tested with their own != null. The
    /// name becomes the name of any child created: a [Serializable] field stats with a GameObject
    /// member icon gets an inactive child named stats.icon, because Go splits only on '/'. All
    /// elements of a list use the same name, so matching members of different elements resolve to
    /// one child.
    /// </summary>
    static object Default(GameObject owner, string name, Type type, object value)
    {
        if (value is UnityEngine.Object o ? o != null : value != null)
        {
            if (value is IList list && !type.IsArray)
                for (int i = 0; i < list.Count; i++) list[i] = DefaultElement(owner, name, list[i]);
            else if (value is Array arr)
                for (int i = 0; i < arr.Length; i++) arr.SetValue(DefaultElement(owner, name, arr.GetValue(i)), i);
            else DefaultElement(owner, name, value);
            return value;
        }
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        // Go reuses a child of that name if there is one, and deactivates it either way.
        if (type == typeof(GameObject)) { GameObject g = Go(owner, name); g.SetActive(false); return g; }
        if (parts.Contains(type)) { GameObject g = Go(owner, name); return type == typeof(Transform) ? g.transform : Part(g, type); }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly
            && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Asset(type);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return value;
        // Only [Serializable] classes with a parameterless constructor are built. Their fields are
        // defaulted recursively, skipping fields of the class's own type so that a directly
        // self-referencing class does not recurse without end.
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object v = Activator.CreateInstance(type);
            foreach (FieldInfo f in type.GetFields(Inst))
                if (Serialized(f) && f.FieldType != type) f.SetValue(v, Default(owner, name + "." + f.Name, f.FieldType, f.GetValue(v)));
            return v;
        }
        return value;
    }

    // Art and sound are blank placeholders.
    public static UnityEngine.Object Asset(Type type)
    {
        UnityEngine.Object a = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
            : (UnityEngine.Object)Activator.CreateInstance(type, true);
        a.name = type.Name;
        return a;
    }

    public static T Asset<T>() where T : UnityEngine.Object { return (T)Asset(typeof(T)); }

    // An engine component as a scene holds it: a renderer with its material.
    public static Component Part(GameObject g, Type type)
    {
        Component c = g.GetComponent(type) ?? g.AddComponent(type);
        // A renderer gets a blank material only when it has none, so a material set earlier stays.
        if (c is Renderer r && r.sharedMaterials.Length == 0) r.sharedMaterial = Asset<Material>();
        return c;
    }

    /// <summary>
    /// Returns the same item after filling it in place, so Default can write it back into its list
    /// or array slot.
    /// </summary>
    static object DefaultElement(GameObject owner, string name, object item)
    {
        if (item == null || item is UnityEngine.Object || item is string || item.GetType().IsValueType) return item;
        if (item.GetType().IsDefined(typeof(SerializableAttribute)))
            foreach (FieldInfo f in item.GetType().GetFields(Inst))
                if (Serialized(f)) f.SetValue(item, Default(owner, name + "." + f.Name, f.FieldType, f.GetValue(item)));
        return item;
    }
}
