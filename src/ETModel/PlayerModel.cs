/*
 * Holds the local player's data and a handle to their scene object. PlayerModelHelper persists the
 * model as JSON via Unity's JsonUtility in player.data under the persistent data path. Awake loads
 * that file into the component and Destroy writes it back. Score, Duration and IsDead are
 * NonSerialized, so they are not written. Physicable, LocalPosition and LocalRotation forward to
 * the Obj game object and fall back to defaults when Obj is null.
 */
using System;
using System.IO;
using UnityEngine;

namespace ETModel
{
    public static class PlayerModelHelper
    {
        /// <summary>
        /// Static initializer, so the path is computed once when the class is first used.
        /// </summary>
        public static string FilePath = Application.persistentDataPath + "/player.data";
        public static void Save(PlayerModel model)
        {
            if(model != null)
            {
                // StreamWriter on a path overwrites any existing file, so each save replaces the
                // whole file.
                using (StreamWriter stream = new StreamWriter(FilePath))
                {
                    string content = Serialize(model);
                    Log.Debug(content);
                    stream.Write(content);
                }
            }
            else
            {
                Log.Warning("model == null");
            }
            
        }

        /// <summary>
        /// Copies field by field into the existing component instead of replacing it, since the
        /// model is attached to the player. A missing file leaves the current values. A read or
        /// parse exception is logged, and because the copying comes after Deserialize, the model
        /// keeps its current values.
        /// </summary>
        public static void Read(PlayerModel model)
        {
            Log.Debug(FilePath);
            if(File.Exists(FilePath))
            {
                try
                {
                    using (StreamReader stream = new StreamReader(FilePath))
                    {
                        string content = stream.ReadToEnd();
                        PlayerModel data = Deserialize(content);

                        model.Id = data.Id;
                        model.Name = data.Name;
                        model.HeadUrl = data.HeadUrl;
                        model.Sex = data.Sex;
                        // Score is NonSerialized, so it is never read from the file; data.Score
                        // holds whatever value a new PlayerModel starts with.
                        model.Score = data.Score;
                        model.Gold = data.Gold;
                        model.HighestScore_Normal = data.HighestScore_Normal;
                        model.HighestScore_Challenge = data.HighestScore_Challenge;
                    }
                }catch(Exception e)
                {
                    Log.Error(e);
                }
            }
            else
            {
                Log.Warning(FilePath + ", is not exist!");
            }
        }

        public static string Serialize(PlayerModel model)
        {
            return JsonUtility.ToJson(model);
        }

        public static PlayerModel Deserialize(string str)
        {
            return (PlayerModel)JsonUtility.FromJson(str, typeof(PlayerModel));
        }
    }

    [ObjectSystem]
    public class PlayerModelAwakeSystem : AwakeSystem<PlayerModel>
    {
        public override void Awake(PlayerModel self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class PlayerModelDestroySystem : DestroySystem<PlayerModel>
    {
        public override void Destroy(PlayerModel self)
        {
            self.Destroy();
        }
    }

    public class PlayerModel : Component
    {
        public long Id;
        public string Name;
        public string HeadUrl;
        public Gender Sex;
        [NonSerialized]
        public long Score; //游戏得分
        public long HighestScore_Normal; //最高分: 普通模式
        public long HighestScore_Challenge; //最高分：获取挑战赛模式
        public long Gold; //预留属性，暂时可以是对战中获得的金币
        [NonSerialized]
        public float Duration; //剩余时间：用于挑战模式计时
        [NonSerialized]
        public bool IsDead;

        public GameObject Obj { get; set; }

        /// <summary>
        /// 游戏对象是否能被物理效果影响
        /// </summary>
        public bool Physicable
        {
            get
            {
                // Obj must carry a Rigidbody2D, since both accessors use it without a null check;
                // without an Obj the getter reports false.
                return Obj == null ? false : Obj.GetComponent<Rigidbody2D>().simulated;
            }
            set
            {
                if(Obj != null)
                {
                    Obj.GetComponent<Rigidbody2D>().simulated = value;
                    // Turning simulation back on also zeroes velocity, rotation and spin, so the
                    // body restarts from rest instead of resuming its old motion.
                    if (value)
                    {
                        Rigidbody2D body = Obj.GetComponent<Rigidbody2D>();
                        body.velocity = Vector2.zero;
                        body.rotation = 0f;
                        body.angularVelocity = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置局部坐标
        /// </summary>
        public Vector2 LocalPosition
        {
            get
            {
                // Drops z; the setter's Vector2 converts implicitly to a Vector3 with z = 0, so
                // setting a position also flattens z.
                return Obj == null ? Vector2.zero : new Vector2(Obj.transform.localPosition.x, Obj.transform.localPosition.y);
            }
            set
            {
                if(Obj != null)
                {
                    Obj.transform.localPosition = value;
                }
            }
        }

        public Quaternion LocalRotation
        {
            get
            {
                return Obj == null ? Quaternion.identity : Obj.transform.localRotation;
            }
            set
            {
                if (Obj != null)
                {
                    Obj.transform.localRotation = value;
                }
            }
        }

        /// <summary>
        /// Loading runs as soon as the component is added, so Main's
        /// AddComponent&lt;PlayerModel&gt;() call restores saved values immediately.
        /// </summary>
        public void Awake()
        {
            PlayerModelHelper.Read(this);
        }

        public void Destroy()
        {
            PlayerModelHelper.Save(this);
        }
    }
}
