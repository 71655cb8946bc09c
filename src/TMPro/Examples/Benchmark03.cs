/*
 * When the scene starts, spawns NumberOfNPC yellow "@" labels stacked at the world origin. A
 * SpawnType of 0 builds TextMeshPro objects, and any other value builds legacy TextMesh objects,
 * so either text renderer carries the same load.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }

        void Start()
        {

                for (int i = 0; i < NumberOfNPC; i++)
                {
                    if (SpawnType == 0)
                    {
                        GameObject go = new GameObject();
                        go.transform.position = Vector3.zero;
                        TextMeshPro floatingText = go.AddComponent<TextMeshPro>();
                        floatingText.alignment = TextAlignmentOptions.Center;
                        floatingText.fontSize = 96;
                        floatingText.text = "@";
                        floatingText.color = new Color32(255, 255, 0, 255);
                    }
                    else
                    {
                        GameObject go = new GameObject();
                        go.transform.position = Vector3.zero;
                        TextMesh floatingText = go.AddComponent<TextMesh>();
                        // This branch needs TheFont assigned. The renderer's material is set to
                        // the font's material so the mesh draws with the same font it lays out.
                        floatingText.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                        floatingText.font = TheFont;
                        floatingText.anchor = TextAnchor.MiddleCenter;
                        floatingText.fontSize = 96;
                        floatingText.color = new Color32(255, 255, 0, 255);
                        floatingText.text = "@";
                    }
                }

        }


    }
}
