/*
 * Builds the game's scene in code and drives it from text commands. Build clears the old scene,
 * makes a root object per manager, then an inactive holder of view and dialog prefabs registered
 * in two SpawnPools; Fill gives every empty public reference field a made child, recursively. The
 * query methods walk only active objects from Host.Roots, and Tap turns one command into a click,
 * a key press, a run of frames or a method call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what Unity would do with the game's scene: builds its objects and prefabs, and turns taps
/// into calls of the scene's public methods.
/// </summary>
public static class GameScene
{
    static readonly Type[] managers = {
        typeof(ViewManager), typeof(DialogManager), typeof(DataManager), typeof(GameManager),
        typeof(AudioManager), typeof(UI2DManager), typeof(GlobalGUI), typeof(ShopManager),
        typeof(InGameGUI), typeof(InGameManager), typeof(CameraFxHandle), typeof(AdsManager),
        typeof(TrackingManager)
    };

    /// <summary>
    /// Clears the last scene and builds a new one, as a launch of the game does.
    /// </summary>
    public static void Build()
    {
        Host.ClearScene();
        var prefabs = new GameObject("Prefabs");
        // Inactive, so Shown, Find and Click skip every prefab under it.
        prefabs.SetActive(false);

        foreach (Type type in managers)
        {
            Fill(new GameObject(type.Name).AddComponent(type));
        }
        UnityEngine.Object.FindObjectOfType<ViewManager>().currentViewIndex = ViewIndex.MenuView;

        // Select is lazy: these 15 prefabs are made only when MakePool's AddRange enumerates them.
        var views = Enum.GetNames(typeof(ViewIndex)).Select(name => MakePrefab(name, typeof(View), prefabs));
        MakePool("ViewManager", views);
        // Skip(1) drops None, leaving 14 dialog prefabs.
        var dialogs = Enum.GetNames(typeof(DialogIndex)).Skip(1).Select(name => MakePrefab(name, typeof(BaseDialog), prefabs));
        MakePool("DialogManager", dialogs);
    }

    /// <summary>
    /// Uses the class named after the enum value when it derives from baseType, else a plain
    /// baseType component; Assembly.GetType needs the full name, so only classes outside any
    /// namespace match.
    /// </summary>
    static Transform MakePrefab(string name, Type baseType, GameObject prefabs)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(prefabs.transform);
        if (baseType == typeof(BaseDialog))
        {
            new GameObject("Content").transform.SetParent(gameObject.transform);
        }
        Type type = baseType.Assembly.GetType(name);
        var component = gameObject.AddComponent(type != null && baseType.IsAssignableFrom(type) ? type : baseType);
        // Set before Fill(component), which fills only null fields, so no child is made for
        // characterItem.
        if (component is ArcadeView arcade)
        {
            // The fighter item is a prefab of its own, outside the view.
            var item = new GameObject("CharacterItem");
            item.transform.SetParent(prefabs.transform);
            Fill(item.AddComponent<CharacterItem>());
            arcade.characterItem = item;
        }
        Fill(component);
        // Fill made these fields direct children of the menu; the steps below regroup them.
        if (component is MenuView menu)
        {
            var versionPanel = new GameObject("versionPanel");
            versionPanel.transform.SetParent(menu.transform);
            menu.LBL_VERSION.transform.SetParent(versionPanel.transform);
            menu.BTN_STARTER_PACK.transform.SetParent(menu.STARTER_PACK_GROUP);
            menu.LBL_STARTER_PACK_TIME.transform.SetParent(menu.STARTER_PACK_GROUP);
            menu.OBJ_STARTER_PACK_NOTE.transform.SetParent(menu.STARTER_PACK_GROUP);
            // This is the panel's own active flag, so spawned copies keep it hidden from Shown.
            menu.OBJ_DAILY_TASK_PANEL.gameObject.SetActive(false);
        }
        return gameObject.transform;
    }

    /// <summary>
    /// E.g. poolName ViewManager gives a root object ViewManagerPool; prefabs stay in enum order.
    /// </summary>
    static void MakePool(string poolName, IEnumerable<Transform> prefabs)
    {
        var pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
        pool.poolName = poolName;
        pool.prefabs.AddRange(prefabs);
    }

    /// <summary>
    /// Gives each empty public reference field a child object of its type, named after the field,
    /// and each array of components three.
    /// </summary>
    static void Fill(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            object value = field.GetValue(component);
            // Needs a non-null array; the engine's NewComponent gives each null public array a
            // zero-length one.
            if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()) && ((Array)value).Length == 0)
            {
                // Named field name plus index, e.g. items0 to items2 for a field items.
                var array = Array.CreateInstance(type.GetElementType(), 3);
                for (int i = 0; i < 3; i++)
                {
                    array.SetValue(MakeChild(component, field.Name + i, type.GetElementType()), i);
                }
                field.SetValue(component, array);
            }
            else if (value == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                field.SetValue(component, MakeChild(component, field.Name, type));
            }
            else if (value == null && typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // Other engine objects, e.g. GlobalGUI.GrayscaleMaterial, become bare instances
                // named after the field, outside the hierarchy.
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = field.Name;
                field.SetValue(component, asset);
            }
        }
    }

    /// <summary>
    /// Returns what a field of that type takes: the child, its Transform, or a new component filled
    /// in turn, so nested references get children too.
    /// </summary>
    static object MakeChild(Component parent, string name, Type type)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        if (type == typeof(GameObject))
        {
            return child;
        }
        if (typeof(Transform).IsAssignableFrom(type))
        {
            return child.transform;
        }
        Component component = child.AddComponent(type);
        Fill(component);
        return component;
    }

    /// <summary>
    /// The scene's shown (active) objects in hierarchy order.
    /// </summary>
    public static IEnumerable<GameObject> Shown()
    {
        return Host.Roots.SelectMany(root => Shown(root.transform));
    }

    static IEnumerable<GameObject> Shown(Transform transform)
    {
        // Checking activeSelf at each level hides an inactive object's whole subtree.
        if (!transform.gameObject.activeSelf)
        {
            return Enumerable.Empty<GameObject>();
        }
        return new[] { transform.gameObject }.Concat(Enumerable.Range(0, transform.childCount).SelectMany(i => Shown(transform.GetChild(i))));
    }

    public static Component Find(Type type)
    {
        return Shown().Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
    }

    public static T Find<T>() where T : Component
    {
        return (T)Find(typeof(T));
    }

    /// <summary>
    /// Index counts only shown Button objects of that name; ElementAt throws when there are too
    /// few, e.g. index 1 with one match.
    /// </summary>
    public static void Click(string name, int index = 0)
    {
        Shown().Where(o => o.name == name).Select(o => o.GetComponent<Button>()).Where(b => b != null).ElementAt(index).onClick.Invoke();
    }

    /// <summary>
    /// Lists the dialogID of each entry of DialogManager's private listPrefab, in list order; a
    /// null list gives an empty one.
    /// </summary>
    public static List<DialogIndex> Dialogs()
    {
        var field = typeof(DialogManager).GetField("listPrefab", BindingFlags.NonPublic | BindingFlags.Instance);
        var list = (List<BaseDialog>)field.GetValue(SingletonMono<DialogManager>.I);
        return list == null ? new List<DialogIndex>() : list.Select(d => d.dialogID).ToList();
    }

    /// <summary>
    /// One tap: "Type.Method [args]", "click NAME [n]", "key Escape" or "wait S".
    /// </summary>
    public static void Tap(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "click")
        {
            Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
        }
        else if (words[0] == "key")
        {
            Host.PressKey(Enum.Parse<KeyCode>(words[1]));
        }
        else if (words[0] == "wait")
        {
            // Host.Run rounds to whole 0.02 s frames, so "wait 0.5" runs 25.
            Host.Run(float.Parse(words[1]));
        }
        else
        {
            Call(words[0], words.Skip(1).ToArray());
        }
    }

    /// <summary>
    /// Tries each public method of that name whose parameter counts fit and whose arguments all
    /// parse, invoking the first; missing trailing arguments take their defaults. E.g.
    /// "ShopManager.BuyAGamePack 1" calls it with packID 1 on the first shown ShopManager.
    /// </summary>
    static void Call(string target, string[] args)
    {
        string[] parts = target.Split('.');
        Type type = new[] { typeof(ViewManager).Assembly, typeof(AdsManager).Assembly }
            .Select(a => a.GetType(parts[0])).FirstOrDefault(t => t != null && t.IsPublic)
            ?? throw new ArgumentException("no type " + parts[0]);
        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == parts[1]))
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional))
            {
                continue;
            }
            var values = new object[parameters.Length];
            bool parsed = true;
            for (int i = 0; i < parameters.Length; i++)
            {
                // One flag covers all arguments, so a single failed parse rejects the overload.
                values[i] = i < args.Length ? Parse(args[i], parameters[i].ParameterType, ref parsed) : parameters[i].DefaultValue;
            }
            if (!parsed)
            {
                continue;
            }
            object instance = method.IsStatic ? null : Find(type) ?? throw new ArgumentException("no active " + type.Name);
            // Exceptions from the method come wrapped in TargetInvocationException, which is why
            // Program prints InnerException.
            method.Invoke(instance, values);
            return;
        }
        throw new ArgumentException("no method " + target + " taking " + string.Join(" ", args));
    }

    /// <summary>
    /// A failure, e.g. "1.5" for an int or any text for a class type, clears parsed and returns
    /// null.
    /// </summary>
    static object Parse(string arg, Type type, ref bool parsed)
    {
        try
        {
            return type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            parsed = false;
            return null;
        }
    }
}
