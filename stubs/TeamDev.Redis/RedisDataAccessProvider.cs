// Stand-in for the TeamDev Redis client library (TeamDev.Redis), which no registry serves.
// Only the members that the callers use are here, and each hands on to StackExchange.Redis:
// SendCommand runs the command at once (SELECT only switches the database that later commands
// use), WaitComplete / ReadString give back its reply, Key[pattern] lists the keys of the
// selected database, Strings[key].Get() is GET and Hash[key].Get(field) is HGET.
using System;
using System.Collections.Generic;
using StackExchange.Redis;

namespace TeamDev.Redis
{
    /// <summary>
    /// Redisコマンド（使用するもののみ）
    /// </summary>
    public enum RedisCommand
    {
        SELECT,
        GET
    }

    /// <summary>
    /// 接続設定
    /// </summary>
    public class RedisConfiguration
    {
        public string Host = "127.0.0.1";
        public int Port = 6379;
        // 互換のため（代替では使用しない）
        public bool LogUnbalancedCommands;
    }

    /// <summary>
    /// Redis接続
    /// </summary>
    public class RedisDataAccessProvider
    {
        private readonly RedisConfiguration configuration = new RedisConfiguration();
        private ConnectionMultiplexer connection;
        private int database;
        private int lastHandle;
        private readonly Dictionary<int, object> replies = new Dictionary<int, object>();
        private readonly Queue<int> pending = new Queue<int>();

        public RedisConfiguration Configuration
        {
            get { return configuration; }
        }

        public KeyCommands Key
        {
            get { return new KeyCommands(this); }
        }

        public StringCommands Strings
        {
            get { return new StringCommands(this); }
        }

        public HashCommands Hash
        {
            get { return new HashCommands(this); }
        }

        public void Connect()
        {
            ConfigurationOptions options = new ConfigurationOptions();
            options.EndPoints.Add(configuration.Host, configuration.Port);
            options.AbortOnConnectFail = true;
            connection = ConnectionMultiplexer.Connect(options);
            database = 0;
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                connection = null;
            }
            replies.Clear();
            pending.Clear();
        }

        /// <summary>
        /// コマンド送信（応答は WaitComplete / ReadString で取得）
        /// </summary>
        public int SendCommand(RedisCommand command, params string[] args)
        {
            object reply;
            if (command == RedisCommand.SELECT)
            {
                database = int.Parse(args[0]);
                reply = "OK";
            }
            else
            {
                object[] prm = new object[args.Length];
                Array.Copy(args, prm, args.Length);
                RedisResult result = Db().Execute(command.ToString(), prm);
                reply = result.IsNull ? null : (string)result;
            }
            lastHandle++;
            replies[lastHandle] = reply;
            pending.Enqueue(lastHandle);
            return lastHandle;
        }

        /// <summary>
        /// コマンドの応答
        /// </summary>
        public object WaitComplete(int handle)
        {
            object reply = replies[handle];
            replies.Remove(handle);
            return reply;
        }

        /// <summary>
        /// 未読の最も古い応答を文字列で取得
        /// </summary>
        public string ReadString()
        {
            while (pending.Count > 0)
            {
                int handle = pending.Dequeue();
                object reply;
                if (replies.TryGetValue(handle, out reply))
                {
                    replies.Remove(handle);
                    return reply as string;
                }
            }
            throw new InvalidOperationException("No reply to read.");
        }

        internal IDatabase Db()
        {
            if (connection == null)
            {
                throw new InvalidOperationException("Not connected.");
            }
            return connection.GetDatabase(database);
        }

        internal string[] Keys(string pattern)
        {
            List<string> keys = new List<string>();
            foreach (System.Net.EndPoint endPoint in connection.GetEndPoints())
            {
                foreach (RedisKey key in connection.GetServer(endPoint).Keys(database, pattern))
                {
                    keys.Add(key);
                }
            }
            return keys.ToArray();
        }
    }

    /// <summary>
    /// キー一覧（KEYS pattern）
    /// </summary>
    public class KeyCommands
    {
        private readonly RedisDataAccessProvider provider;

        internal KeyCommands(RedisDataAccessProvider provider)
        {
            this.provider = provider;
        }

        public string[] this[string pattern]
        {
            get { return provider.Keys(pattern); }
        }
    }

    /// <summary>
    /// 文字列値（GET）
    /// </summary>
    public class StringCommands
    {
        private readonly RedisDataAccessProvider provider;

        internal StringCommands(RedisDataAccessProvider provider)
        {
            this.provider = provider;
        }

        public StringItem this[string key]
        {
            get { return new StringItem(provider, key); }
        }
    }

    public class StringItem
    {
        private readonly RedisDataAccessProvider provider;
        private readonly string key;

        internal StringItem(RedisDataAccessProvider provider, string key)
        {
            this.provider = provider;
            this.key = key;
        }

        public string Get()
        {
            return provider.Db().StringGet(key);
        }
    }

    /// <summary>
    /// ハッシュ値（HGET）
    /// </summary>
    public class HashCommands
    {
        private readonly RedisDataAccessProvider provider;

        internal HashCommands(RedisDataAccessProvider provider)
        {
            this.provider = provider;
        }

        public HashItem this[string key]
        {
            get { return new HashItem(provider, key); }
        }
    }

    public class HashItem
    {
        private readonly RedisDataAccessProvider provider;
        private readonly string key;

        internal HashItem(RedisDataAccessProvider provider, string key)
        {
            this.provider = provider;
            this.key = key;
        }

        public string Get(string field)
        {
            return provider.Db().HashGet(key, field);
        }
    }
}
