/*
 * Creates objects by slash-separated path through one cache, so asking for a path again returns
 * the same object, and asking for a deep path first creates any missing parents. Local helpers
 * fetch a node and attach a Button, a Text, or a sized BoxCollider2D on a named layer.
 */
using System.Collections.Generic;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that the engine would load: every object the game's scripts find by
/// name, then ETModel.Init on Global.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        var nodes = new Dictionary<string, GameObject>();
        // The name is the part after the last slash. Any prefix is fetched or made first by
        // recursion and becomes the parent, so GameRoot/StartPoint makes GameRoot at the root and
        // then StartPoint under it. x and y apply only when the object is created, so a later call
        // with other coordinates moves nothing.
        GameObject Node(string path, float x = 0, float y = 0)
        {
            if (!nodes.TryGetValue(path, out var go))
            {
                int slash = path.LastIndexOf('/');
                go = new GameObject(path.Substring(slash + 1));
                if (slash > 0)
                {
                    go.transform.SetParent(Node(path.Substring(0, slash)).transform, false);
                }
                go.transform.localPosition = new Vector3(x, y, 0);
                nodes[path] = go;
            }
            return go;
        }
        void Button(string path) => Node(path).AddComponent<Button>();
        void Text(string path) => Node(path).AddComponent<Text>();
        void Box(string path, float x, float y, float width, float height, string layer)
        {
            var box = Node(path, x, y).AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.gameObject.layer = LayerMask.NameToLayer(layer);
        }

        // The camera stands 30 units back from the z = 0 plane where every other object lies;
        // Host's tap turns world points into screen points through Camera.main.
        Node("Main Camera", 0, 0).AddComponent<Camera>().transform.position = new Vector3(0, 0, -30);
        Node("Global").AddComponent<UnityLogConsole>();

        const string lobby = "Global/UI/LobbyCanvas/";
        Button(lobby + "HomePage/Start");
        foreach (var mode in new[] { "Normal", "Challenge", "Mission" })
        {
            Button(lobby + "ModePage/" + mode);
        }
        Text(lobby + "ModePage/Normal/Highest");
        Text(lobby + "ModePage/Challenge/Highest");
        Button(lobby + "MissionPage/Back");
        Button(lobby + "MissionPage/ItemProto");
        Text(lobby + "MissionPage/ItemProto/Text");
        Node(lobby + "MissionPage/ItemProto").SetActive(false);
        // Creating Content also creates Viewport on the way; the next line gets the same Content
        // back from the cache.
        Node(lobby + "MissionPage/Scroll View").AddComponent<ScrollRect>().content = Node(lobby + "MissionPage/Scroll View/Viewport/Content").transform;
        Node(lobby + "MissionPage/Scroll View/Viewport/Content").AddComponent<ContentSizeFitter>();

        const string game = "Global/UI/GameCanvas/";
        Button(game + "MainPage/Pause");
        foreach (var val in new[] { "Score/Val", "Gold/Val", "Time/Val" })
        {
            Text(game + "MainPage/" + val);
        }
        Button(game + "MenuPage/Play");
        Button(game + "MenuPage/Lobby");
        Text(game + "ContinuePage/Image/Title");
        Text(game + "ContinuePage/Image/Tips");
        Button(game + "ContinuePage/Image/Btns/Yes");
        Text(game + "ContinuePage/Image/Btns/Yes/Text");
        Node(game + "ContinuePage/Image/Btns/Yes/Image");
        Node(game + "ContinuePage/Image/Btns/Yes/Image2");
        Button(game + "ContinuePage/Image/Btns/No");

        Node("GameRoot/StartPoint", 0, 2);
        Node("GameRoot/Advencer").AddComponent<Rigidbody2D>();
        // Two group prototypes: a row of three blocks across x = 0, the second with a coin on the right.
        for (int i = -1; i <= 1; i++)
        {
            // With i from -1 to 1, GroupA gets Block1 at x = -1, Block2 at 0 and Block3 at 1, each
            // 1 wide and 0.5 high on layer Block; in GroupB the third is named Atlas_1_05_001
            // instead.
            Box($"GameRoot/AllGroups/GroupA/Block{i + 2}", i, 0, 1, 0.5f, "Block");
            Box($"GameRoot/AllGroups/GroupB/{(i == 1 ? "Atlas_1_05_001" : "Block" + (i + 2))}", i, 0, 1, 0.5f, "Block");
        }
        // Deactivated after building, so Host's FindAll and All pass over both groups and their
        // boxes.
        Node("GameRoot/AllGroups").SetActive(false);
        Box("GameRoot/ControlLine", 0, 0, 20, 0.1f, "ControlLine");
        Node("GameRoot/LevelStartPoint", 0, 0);

        Node("Global").AddComponent<Init>();
    }
}
