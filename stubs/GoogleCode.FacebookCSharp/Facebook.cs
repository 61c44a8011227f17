// Stands in for the GoogleCode.FacebookCSharp library and the chat service it spoke to. The service
// here is a folder that every running copy of the program shares, the account store: users.txt
// holds the accounts, one a line (id, email, password, name, status, picture file, friend ids,
// tab-separated), and inbox/<id>.txt the messages to each account (sender id, tab, text).
// FACEBOOK_STORE names the folder; without it, it is "facebook" beside this assembly.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;

namespace GoogleCode.FacebookCSharp
{
    public class Facebook
    {
        private const int PollInterval = 1000;
        private readonly string store;
        private readonly object gate = new object();
        private Timer timer;
        private volatile bool connected;
        private bool friendsAnnounced;
        /// <summary>
        /// How far into the own inbox file the messages have been read, in bytes.
        /// </summary>
        private long inboxEnd;

        public Facebook()
        {
            this.store = Environment.GetEnvironmentVariable("FACEBOOK_STORE");
            if (string.IsNullOrEmpty(this.store))
            {
                this.store = Path.Combine(Path.GetDirectoryName(typeof(Facebook).Assembly.Location), "facebook");
            }
            this.Friends = new FriendInformation[0];
        }

        public event EventHandler<ExceptionEventArgs> ExceptionOccured;

        /// <summary>
        /// Raised on the polling thread for each message from a friend.
        /// </summary>
        public event EventHandler<ChatMessageEventArgs> GotChatMessage;

        /// <summary>
        /// Raised on the polling thread for each friend, on the first tick after Login.
        /// </summary>
        public event EventHandler<FriendUpdatedEventArgs> FriendUpdated;

        public OwnerInformation Owner { get; private set; }

        public FriendInformation[] Friends { get; private set; }

        public bool ConnectedToWebsite
        {
            get
            {
                return this.connected;
            }
        }

        private string UsersPath
        {
            get
            {
                return Path.Combine(this.store, "users.txt");
            }
        }

        /// <summary>
        /// Signs in and starts polling the own inbox, or returns null for an unknown email or a
        /// wrong password. Messages already in the inbox are not delivered again.
        /// </summary>
        public OwnerInformation Login(string email, string password)
        {
            List<string[]> accounts = this.ReadAccounts();
            string[] account = accounts == null ? null : accounts.Find(a => string.Equals(a[1], email, StringComparison.OrdinalIgnoreCase));
            if (account == null || account[2] != password)
            {
                return null;
            }
            this.Owner = new OwnerInformation { UserID = account[0], Name = account[3], StatusText = account[4] };
            List<FriendInformation> friends = new List<FriendInformation>();
            foreach (string id in account[6].Split(','))
            {
                string[] friend = accounts.Find(a => a[0] == id.Trim());
                if (friend != null)
                {
                    friends.Add(new FriendInformation { UserID = friend[0], Name = friend[3], PictureURL = friend[5] });
                }
            }
            this.Friends = friends.ToArray();
            FileInfo inbox = new FileInfo(this.InboxPath(this.Owner.UserID));
            this.inboxEnd = inbox.Exists ? inbox.Length : 0;
            lock (this.gate)
            {
                this.connected = true;
                this.timer = new Timer(this.Poll, null, PollInterval, Timeout.Infinite);
            }
            return this.Owner;
        }

        /// <summary>
        /// Stops polling without waiting for a running tick, which may be blocked on the thread
        /// that calls this.
        /// </summary>
        public void Logout()
        {
            lock (this.gate)
            {
                this.connected = false;
                if (this.timer != null)
                {
                    this.timer.Dispose();
                    this.timer = null;
                }
            }
        }

        public void SendChatMessage(string userId, string text)
        {
            string path = this.InboxPath(userId);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, this.Owner.UserID + "\t" + text + "\n");
            }
            catch (Exception ex)
            {
                this.Fail("Could not write to " + path, ex);
            }
        }

        /// <summary>
        /// Sets the owner's status and writes it into the owner's line of users.txt.
        /// </summary>
        public void SetStatusText(string status)
        {
            this.Owner.StatusText = status;
            try
            {
                string[] lines = File.ReadAllLines(this.UsersPath);
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] fields = Fields(lines[i]);
                    if (fields != null && fields[0] == this.Owner.UserID)
                    {
                        fields[4] = status;
                        lines[i] = string.Join("\t", fields);
                    }
                }
                File.WriteAllLines(this.UsersPath, lines);
            }
            catch (Exception ex)
            {
                this.Fail("Could not write " + this.UsersPath, ex);
            }
        }

        /// <summary>
        /// The user's picture file, read whole so that no file stays open, or null where there is
        /// none. The store keeps one size, so big changes nothing.
        /// </summary>
        public Image GetPicture(string userId, bool big)
        {
            List<string[]> accounts = this.ReadAccounts();
            string[] account = accounts == null ? null : accounts.Find(a => a[0] == userId);
            if (account == null || account[5].Length == 0)
            {
                return null;
            }
            string path = Path.Combine(this.store, account[5]);
            try
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception ex)
            {
                this.Fail("Could not read the picture " + path, ex);
                return null;
            }
        }

        /// <summary>
        /// One tick of polling: announces the friends the first time, then delivers the inbox
        /// lines added since the last tick, and arms the next tick.
        /// </summary>
        private void Poll(object state)
        {
            if (!this.friendsAnnounced)
            {
                this.friendsAnnounced = true;
                foreach (FriendInformation friend in this.Friends)
                {
                    EventHandler<FriendUpdatedEventArgs> handler = this.FriendUpdated;
                    if (this.connected && handler != null)
                    {
                        handler(this, new FriendUpdatedEventArgs(friend));
                    }
                }
            }
            foreach (string line in this.ReadNewInboxLines())
            {
                string[] fields = line.Split(new char[] { '\t' }, 2);
                FriendInformation friend = Array.Find(this.Friends, f => f.UserID == fields[0]);
                EventHandler<ChatMessageEventArgs> handler = this.GotChatMessage;
                if (this.connected && friend != null && fields.Length == 2)
                {
                    friend.msgCount++;
                    if (handler != null)
                    {
                        handler(this, new ChatMessageEventArgs(friend, fields[1]));
                    }
                }
            }
            lock (this.gate)
            {
                if (this.timer != null)
                {
                    this.timer.Change(PollInterval, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// The whole lines added to the own inbox since the last read.
        /// </summary>
        private List<string> ReadNewInboxLines()
        {
            List<string> lines = new List<string>();
            string path = this.InboxPath(this.Owner.UserID);
            if (!File.Exists(path))
            {
                return lines;
            }
            try
            {
                byte[] bytes;
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Seek(this.inboxEnd, SeekOrigin.Begin);
                    bytes = new byte[Math.Max(0, stream.Length - this.inboxEnd)];
                    int read = 0;
                    int count;
                    while (read < bytes.Length && (count = stream.Read(bytes, read, bytes.Length - read)) > 0)
                    {
                        read += count;
                    }
                }
                int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
                this.inboxEnd += end;
                foreach (string line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n'))
                {
                    string message = line.TrimEnd('\r');
                    if (message.Length > 0)
                    {
                        lines.Add(message);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Fail("Could not read " + path, ex);
            }
            return lines;
        }

        /// <summary>
        /// All accounts in users.txt, or null where it can't be read.
        /// </summary>
        private List<string[]> ReadAccounts()
        {
            try
            {
                List<string[]> accounts = new List<string[]>();
                foreach (string line in File.ReadAllLines(this.UsersPath))
                {
                    string[] fields = Fields(line);
                    if (fields != null)
                    {
                        accounts.Add(fields);
                    }
                }
                return accounts;
            }
            catch (Exception ex)
            {
                this.Fail("Could not read " + this.UsersPath, ex);
                return null;
            }
        }

        /// <summary>
        /// The seven fields of an account line, or null for a comment or a line that is no account.
        /// </summary>
        private static string[] Fields(string line)
        {
            string[] fields = line.Split('\t');
            return line.StartsWith("#") || fields.Length < 7 ? null : fields;
        }

        private string InboxPath(string userId)
        {
            return Path.Combine(Path.Combine(this.store, "inbox"), userId + ".txt");
        }

        private void Fail(string explanation, Exception details)
        {
            EventHandler<ExceptionEventArgs> handler = this.ExceptionOccured;
            if (handler != null)
            {
                handler(this, new ExceptionEventArgs(explanation, details));
            }
        }
    }
}
