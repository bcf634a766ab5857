using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class BF_MacGrass : MonoBehaviour
{
  
#if UNITY_EDITOR
    [MenuItem("GameObject/3D Object/Brutal Force/Macgrass", false, 0)]
    public static void CreateComponent(MenuCommand menuCommand)
    {
        GameObject terrain = GameObject.Find("Terrain");
        if(terrain == null) return;
        
        GameObject macobj = Resources.Load<GameObject>("Macgrass");
        if (macobj == null) return;

        GameObject macInstance = (GameObject)PrefabUtility.InstantiatePrefab(macobj);

        macInstance.transform.SetParent(terrain.transform);

    }
#endif
}
