// Stand-in for the game's backend client (gs): the player's saved state, identity and the server endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using gs.analytics;
using gs.api;
using gs.crm;
using gs.data;
using gs.data.helpers;
using gs.data.web;
using gs.log;
using gs.model;

namespace gs
{
    public class GSClient
    {
        private readonly Logger logger = LoggerFactory.GetLogger("gs");
        private Dictionary<string, object> identifiers = new Dictionary<string, object>();

        public GSClient()
        {
            this.State = new Dictionary<string, object>();
            this.Server = new ServerModel(null);
            this.ServerTime = new ServerTime();
            this.IdentityManager = new IdentityManager(this);
            this.Analytics = new Analytics(this.logger);
            this.CRM = new CustomerRelationshipManager(this);
            this.leaderboard = new LeaderboardApi(this);
            this.pvp = new PvpApi(this);
            this.inbox = new InboxApi(this);
            this.counters = new CounterApi(this);
        }

        /// <summary>Where the player's save lives; defaults to gs-state.json under persistentDataPath.</summary>
        public string StatePath { get; set; }

        /// <summary>The server seed; defaults to gs-server.json under persistentDataPath. Absent = empty server.</summary>
        public string SeedPath { get; set; }

        public IDictionary<string, object> State { get; private set; }
        public ServerModel Server { get; private set; }
        public ServerTime ServerTime { get; private set; }
        public IdentityManager IdentityManager { get; private set; }
        public Analytics Analytics { get; private set; }
        public CustomerRelationshipManager CRM { get; private set; }
        public LeaderboardApi leaderboard { get; private set; }
        public PvpApi pvp { get; private set; }
        public InboxApi inbox { get; private set; }
        public CounterApi counters { get; private set; }

        /// <summary>Null until Initialize has run.</summary>
        public string ClientId { get; private set; }

        /// <summary>The social network id ("fb..."), null while the player is a guest.</summary>
        public string SocialId { get; set; }

        /// <summary>The remote config overlay held by the server.</summary>
        public IDictionary<string, object> Config
        {
            get { return this.Server.Config; }
        }

        public bool Initialized { get; private set; }

        /// <summary>Set by tests: while true, every leaderboard and pvp call fails as with no connection.</summary>
        public bool Offline { get; set; }

        /// <summary>The id the server files the player under.</summary>
        internal string UserId
        {
            get { return string.IsNullOrEmpty(this.SocialId) ? this.ClientId : this.SocialId; }
        }

        /// <summary>
        /// Loads the saved state and the server seed, then calls onReady.
        /// </summary>
        public void Initialize(Action onReady)
        {
            string folder = UnityEngine.Application.persistentDataPath ?? string.Empty;
            this.StatePath = this.StatePath ?? Path.Combine(folder, "gs-state.json");
            this.SeedPath = this.SeedPath ?? Path.Combine(folder, "gs-server.json");

            var save = JsonFile.Read(this.StatePath);
            this.ClientId = save.Opt("clientId", (string)null) ?? Guid.NewGuid().ToString("N");
            this.SocialId = save.Opt("socialId", (string)null);
            this.identifiers = save.Opt("identifiers", new Dictionary<string, object>());
            if (!this.identifiers.ContainsKey("locale"))
            {
                this.identifiers["locale"] = CultureInfo.CurrentCulture.Name.Replace('-', '_');
            }
            this.State = save.Opt("state", new Dictionary<string, object>());
            this.Server = new ServerModel(JsonFile.Read(this.SeedPath));
            this.Server.StoreState(this.State);
            this.Initialized = true;
            this.ServerTime.Valid = true;
            this.logger.Info("client {0} started (state {1}, server seed {2})", this.ClientId, this.StatePath, this.SeedPath);
            if (onReady != null)
            {
                onReady();
            }
        }

        /// <summary>
        /// Saves the state to the save file and uploads a copy to the server.
        /// </summary>
        public void Update()
        {
            if (!this.Initialized)
            {
                this.logger.Warn("Update before Initialize: state not saved");
                return;
            }
            this.Server.StoreState(this.State);
            JsonFile.Write(this.StatePath, new Dictionary<string, object>
            {
                { "clientId", this.ClientId },
                { "socialId", this.SocialId },
                { "identifiers", this.identifiers },
                { "state", this.State }
            });
        }

        /// <summary>Raised when the player's state is replaced, as when a social account is linked.</summary>
        public event Action<StateEventArgs> StateChanged;

        /// <summary>
        /// Files the player under a social account: a state the server keeps for that account (the seed's
        /// "accounts") replaces the current one, else the current one, and the player's server entries, are
        /// kept under it.
        /// </summary>
        public void LinkSocialId(string socialId)
        {
            string previous = this.UserId;
            this.SocialId = socialId;
            var saved = ServerModel.Section(this.Server.Seed, "accounts").Opt(socialId, (IDictionary<string, object>)null);
            if (saved != null)
            {
                this.State = (IDictionary<string, object>)JsonValues.Clone(saved);
            }
            else if (previous != socialId)
            {
                this.Server.MoveEntries(previous, socialId);
            }
            this.Update();
            this.logger.Info("linked {0}", socialId);
            if (this.StateChanged != null)
            {
                this.StateChanged(new StateEventArgs(this.State));
            }
        }

        public void SetIdentifier<T>(string key, T value)
        {
            this.identifiers[key] = value;
        }

        public T GetIdentifier<T>(string key)
        {
            return Data.Get<T>(this.identifiers, key);
        }
    }
}
