// Stand-in for the VK (VKontakte) SDK (com.telrevik.vk.VKontakte): a session whose token expires and API answers in VK's {"response": ...} shape, from vk_account.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using LitJson;
using UnityEngine;

namespace com.telrevik.vk
{
    public static class VKontakte
    {
        static bool loggedIn;
        static JsonData account;
        static int lastRequestId;
        static Action<string> tokenRefused;
        static float tokenExpires;

        // GlobalManager: told when VK refuses the session's token. Here a login's token lasts the account's
        // token_expires_in seconds of game time; an API call after that calls this with the method's name instead of answering.
        public static void SetResponseToken(Action<string> callback)
        {
            tokenRefused = callback;
        }

        public static void login(Action<string> callback)
        {
            loggedIn = true;
            tokenExpires = Time.time + (int)Account()["token_expires_in"];
            Debug.Log("[VK] logged in as " + Account()["player"]["id"]);
            callback("AUTH_SUCCESSFUL");
        }

        public static void logout()
        {
            loggedIn = false;
            Debug.Log("[VK] logged out");
        }

        public static bool isLoggedIn()
        {
            return loggedIn;
        }

        public static void share(Dictionary<string, object> param, Action<string> callback)
        {
            Debug.Log("[VK] share " + JsonMapper.ToJson(param));
            callback("SHARE_SUCCESSFUL");
        }

        // VKHandler's requests: users.get, apps.getFriendsList, apps.sendRequest, groups.join.
        public static void Api(string method, Dictionary<string, object> param, Action<object> callback)
        {
            Debug.Log("[VK] api " + method + " " + JsonMapper.ToJson(param));
            if (loggedIn && Time.time >= tokenExpires)
            {
                Debug.Log("[VK] token expired");
                tokenRefused(method);
                return;
            }
            var answer = new JsonData();
            string fields = param.ContainsKey("fields") ? Convert.ToString(param["fields"]) : string.Empty;
            switch (method)
            {
                case "users.get":
                    // Without user_ids the answer is the logged-in player.
                    string ids = param.ContainsKey("user_ids") ? Convert.ToString(param["user_ids"]) : null;
                    var users = new JsonData();
                    users.SetJsonType(JsonType.Array);
                    if (string.IsNullOrEmpty(ids))
                    {
                        users.Add(User(Account()["player"], fields));
                    }
                    else
                    {
                        foreach (string id in ids.Split(','))
                        {
                            JsonData user = Find(id.Trim());
                            if (user != null) users.Add(User(user, fields));
                        }
                    }
                    answer["response"] = users;
                    break;
                case "apps.getFriendsList":
                    var items = new JsonData();
                    items.SetJsonType(JsonType.Array);
                    JsonData friends = Account()["friends"];
                    for (int i = 0; i < friends.Count; i++)
                        items.Add(User(friends[i], fields));
                    answer["response"] = new JsonData();
                    answer["response"]["count"] = items.Count;
                    answer["response"]["items"] = items;
                    break;
                case "apps.sendRequest":
                    answer["response"] = ++lastRequestId;
                    break;
                case "groups.join":
                    answer["response"] = 1;
                    break;
                default:
                    answer["error"] = new JsonData();
                    answer["error"]["error_code"] = 3;
                    answer["error"]["error_msg"] = "Unknown method passed";
                    break;
            }
            callback(answer);
        }

        static JsonData Account()
        {
            if (account == null)
                account = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "VK", "vk_account.json")));
            return account;
        }

        static JsonData Find(string id)
        {
            JsonData player = Account()["player"];
            if (player["id"].ToString() == id) return player;
            JsonData friends = Account()["friends"];
            for (int i = 0; i < friends.Count; i++)
                if (friends[i]["id"].ToString() == id) return friends[i];
            return null;
        }

        static JsonData User(JsonData source, string fields)
        {
            var user = new JsonData();
            user["id"] = source["id"];
            user["first_name"] = source["first_name"];
            user["last_name"] = source["last_name"];
            if (fields.Contains("photo_100"))
                user["photo_100"] = PictureUrl(source["photo_100"].ToString());
            return user;
        }

        // The account names a picture file; it is written (a blank white 100x100 PNG) in the temp folder on first use.
        static string PictureUrl(string fileName)
        {
            string path = Path.Combine(Path.GetTempPath(), "vk_stand_in", fileName);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, BlankPng(100, 100));
            }
            return new Uri(path).AbsoluteUri;
        }

        static byte[] BlankPng(int width, int height)
        {
            var raw = new byte[(width * 3 + 1) * height];
            for (int i = 0; i < raw.Length; i++)
                raw[i] = i % (width * 3 + 1) == 0 ? (byte)0 : (byte)255;
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                zlib.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 2;  // RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            png.Write(tail, 0, 4);
        }

        static void BigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        // Called by EngineHost.Reset: nobody is logged in.
        static void ResetState()
        {
            loggedIn = false;
            lastRequestId = 0;
            tokenRefused = null;
            tokenExpires = 0f;
        }
    }
}
