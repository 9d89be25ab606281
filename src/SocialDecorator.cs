/*
 * Connects the game to Google Play Games through Unity's Social API for sign-in, friends,
 * leaderboards and achievements, and keeps best distance and speed locally. authenticate activates
 * the platform, restores saved bests from PlayerPrefs and signs in. A successful sign-in loads
 * friends. That in turn loads a leaderboard limited to those friends plus the local user. The
 * loaded scores fill the list that getOvertakingFriend searches. Callers set the public distance
 * and speed fields, then call reportDistance or reportSpeed, which save and submit new bests only.
 * Scores are stored as longs in hundredths through the static converters.
 */
using UnityEngine;

using doodleRace;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;



namespace doodleRace
{
    /// <summary>
    /// Pairs an achievement id with a step count; getAchievementData looks entries up by id.
    /// </summary>
    public class AchievementData
    {
        public string id;
        public int steps;
        
        public AchievementData(string id, int steps)
        {
            this.id = id;
            this.steps = steps;
        }
    }

    public class SocialDecorator
    {
        private readonly AchievementData[] _achievements = new AchievementData[] {

        };
        
        private Dictionary<string, IAchievement> _achievementDict = new Dictionary<string, IAchievement>();
        /// <summary>
        /// Maps friend user ids to profiles. It is replaced on every successful friends load.
        /// </summary>
        private Dictionary<string, IUserProfile> _userProfileDict = new Dictionary<string, IUserProfile>();
        
        /// <summary>
        /// Holds scores from the last successful leaderboard load. Until one arrives it is empty,
        /// and getOvertakingFriend returns null.
        /// </summary>
        private List<IScore> _tripLeaderboardList = new List<IScore>();

        private ILeaderboard _tripMeterBoard;

        /// <summary>
        /// The current run's values in score units, set by callers before reportDistance or
        /// reportSpeed. The Top fields hold the best seen, restored from PlayerPrefs.
        /// </summary>
        public long distance;
        public long distanceTop;

        public long speed;
        public long speedTop;
        
        private SocialDecorator() 
        {
            
        }


        private static SocialDecorator _instance = null;

        public static long convertDistanceToScore(float distance) 
        {
            // Converts game units to hundredths of a kilometre, truncating toward zero. A distance
            // of 2.5 × UNITS_PER_KM gives 250.
            return (long)(distance * 100 / PlayerController.UNITS_PER_KM);
        }
        
        public static float convertScoreToDistance(long score)
        {
            // The inverse of convertDistanceToScore, though fractions lost there are not
            // recovered. A score of 250 maps back to 2.5 × UNITS_PER_KM.
            return score / 100f * PlayerController.UNITS_PER_KM;
        }

        public static long convertSpeedToScore(float speed) 
        {
            // Keeps two decimals by scaling by 100 and truncating. For example, 12.345 gives 1234,
            // which convertScoreToSpeed turns back into 12.34.
            return (long)(speed * 100);
        }
        
        public static float convertScoreToSpeed(long score)
        {
            return score / 100f;
        }


        
        public static SocialDecorator instance {
            get { 
                if(_instance == null)
                {  
                    _instance = new SocialDecorator();
                }
                return _instance;
            }
        }




        public bool isAuthenticated {
            get {
                return Social.localUser.authenticated;
            }
        }





        public void authenticate()
        {
            Console.trace("SocialDecorator::authenticate()");

            // Makes Play Games the active Social platform. It has to run before the
            // Social.localUser call below.
            PlayGamesPlatform.Activate();







            // Saved bests are restored only while the in-memory value is still zero. A later
            // authenticate call therefore keeps any higher value reached in this session.
            if(distanceTop == 0 && PlayerPrefs.HasKey("score_top"))
            {
                distanceTop = PlayerPrefs.GetInt("score_top");
            }


            if(speedTop == 0 && PlayerPrefs.HasKey("speed_top"))
            {
                speedTop = PlayerPrefs.GetInt("speed_top");
            }

            Console.trace("distance_top: " + distanceTop);
            Console.trace("speed_top: " + speedTop);







            // Sign-in is asynchronous. The friends and leaderboard loads start only from this
            // callback.
            Social.localUser.Authenticate((bool success) =>{
                onProcessAuthentication(success);
            });
        }






        void onProcessAuthentication(bool success)
        {
            Console.trace("onProcessAuthentication: " + success + ", " + Social.localUser.userName);
            
            
            if (success == true)
            {
                loadFriends();
            }
        }





        public void loadFriends() 
        {
            if(Social.localUser.authenticated)
            {
                // Friends are requested only on Android or iOS; on other platforms the chain stops
                // here.
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {

                    Social.localUser.LoadFriends((bool success) =>{
                        
                        onLoadFriendsComplete(success);
                    });
                }
            }
        }






        void onLoadFriendsComplete(bool success)
        {
            Console.trace("onLoadFriendsComplete: " + success);
            
            if (success == true)
            {
                // A new dictionary replaces the old one, so friends removed since the last load
                // disappear. Add throws if two friends share an id.
                _userProfileDict = new Dictionary<string, IUserProfile>();
                
                IUserProfile[] friends = Social.localUser.friends;
                Console.trace("friends.Length: " + friends.Length);

                foreach (IUserProfile user in friends) {
                    Console.trace("loaded user.id=" + user.id + " - " + user.userName);
                    _userProfileDict.Add(user.id, user);
                }



                // The leaderboard filter is built from the friends just loaded, so it is requested
                // only after they arrive.
                loadLeaderboard();
            }
        }




        public void loadLeaderboard()
        {
            Console.trace("loadLeaderboard()");
            
            if(Social.localUser.authenticated)
            {
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    IUserProfile[] friends = Social.localUser.friends;
                    // One extra slot holds the local user, placed last. With 3 friends the array
                    // is [f0, f1, f2, local user].
                    string[] userIds = new string[friends.Length + 1];
                    for(int i = 0; i < friends.Length; i++)
                    {
                        userIds[i] = friends[i].id;
                    }
                    userIds[userIds.Length - 1] = Social.localUser.id;

                    string uids = string.Empty;
                    for (int i = 0; i < userIds.Length; i++) {
                        uids += userIds[i] + ",";
                    }
                    Console.trace("userIds: " + uids);

                    _tripMeterBoard = Social.CreateLeaderboard();
                    _tripMeterBoard.id = "YOUR_DISTANCE_LEADERBOARD_ID";
                    _tripMeterBoard.SetUserFilter(userIds);
                    // Results arrive in onLeaderboardLoadComplete.
                    _tripMeterBoard.LoadScores(onLeaderboardLoadComplete);
                }
            }
        }



        public IScore getOvertakingFriend(float distance)
        {
            long currentUserScore = convertDistanceToScore(distance);


            // Starting at the player's own score means only entries with 0 < value < score can
            // qualify. With score 500 and board values 0, 100, 450 and 600, the 450 entry wins
            // with a gap of 50; 0 and 600 are never chosen. When two gaps are equal, the first
            // entry found is kept.
            long smallestDiff = currentUserScore;

            int index = -1;
            for(int i = 0; i < _tripLeaderboardList.Count; i++)
            {
                IScore user = _tripLeaderboardList[i];

                // smallestDiff is the gap to the nearest lower score found so far.
                if(user.value < currentUserScore && currentUserScore - user.value < smallestDiff)
                {
                    smallestDiff = currentUserScore - user.value;
                    index = i;
                }
            }
            
            if(index != -1)
            {
                return _tripLeaderboardList[index];
            }

            return null;
        }




        void onLeaderboardLoadComplete(bool success)
        {
            Console.trace("onLeaderboardLoadComplete: " + success);
            
            if (success == true)
            {
                IScore[] scores = _tripMeterBoard.scores;
                // Replaces the previous list with a copy of the board's scores. A failed load
                // leaves the old list in place.
                _tripLeaderboardList = new List<IScore>(scores);

                Console.trace("scores.Length: " + scores.Length);
            }
        }





        
        public void reportProgress(string id)
        {
            if(Social.localUser.authenticated)
            {
                Console.trace("achievement.IncrementAchievement");



                // Adds one step per call. The cast yields null unless Play Games is the active
                // platform, and the call then throws.
                Action<bool> onReportProgress = (bool success) => { onReportProgressComplete(success); };

                (Social.Active as PlayGamesPlatform).IncrementAchievement(id, 1, onReportProgress);
            }
        }
        
        
        
        
        void onReportProgressComplete(bool success)
        {
            Console.trace("onReportProgressComplete(): " + success);
        }





        
        
        public void reportDistance()
        {
            Console.trace("reportDistance = " + distance);

            // Only a new best is recorded. The local best and PlayerPrefs update even when signed
            // out, but the leaderboard hears of it only when authenticated.
            if(distance > distanceTop)
            {
                distanceTop = distance;
                PlayerPrefs.SetInt("score_top", (int)distanceTop);

                if(Social.localUser.authenticated)
                {
                    Social.ReportScore(distanceTop, "YOUR_DISTANCE_LEADERBOARD_ID", (bool success) => { onReportScore(success); });
                }
            }
        }
        
        
        
        
        void onReportScore(bool result)
        {
            Console.trace("onReportScore(): " + result);
        }



        
        
        public void reportSpeed()
        {
            Console.trace("reportSpeed = " + speed);
            
            // Follows the same new-best rule as reportDistance, using the speed leaderboard and
            // the "speed_top" key.
            if(speed > speedTop)
            {
                speedTop = speed;
                PlayerPrefs.SetInt("speed_top", (int)speedTop);

                if(Social.localUser.authenticated)
                {
                    Social.ReportScore(speedTop, "YOUR_SPEED_LEADERBOARD_ID", (bool success) => { onReportSpeed(success); });
                }
            }
        }
        
        
        
        
        void onReportSpeed(bool result)
        {
            Console.trace("onReportSpeed(): " + result);
        }
        







        public IAchievement getAchievement(string id)
        {
            // The indexer throws KeyNotFoundException for an id that is not in the dictionary.
            return _achievementDict[id];
        }
        




        public IUserProfile getUserProfile(string id)
        {
            // Checked first so the local user resolves even though it is not in the friends
            // dictionary.
            if(Social.localUser.id == id) // current user
            {
                return Social.localUser;
            }

            if(_userProfileDict.ContainsKey(id)) // friends
            {
                return _userProfileDict[id];
            }
            
            return null;
        }



        public AchievementData getAchievementData(string id)
        {
            // Linear search by exact id; returns null when no entry matches.
            for(int i = 0; i < _achievements.Length; i++)
            {
                AchievementData data = _achievements[i];
                if(data.id == id) return data;
            }
            
            return null;
        }
        
        public override string ToString ()
        {
            string result = string.Empty;
            
            foreach (KeyValuePair<string, IAchievement> item in _achievementDict) {
                IAchievement achievement = item.Value;
                
                // Writes one line per achievement: id, percent completed, completed flag and last
                // reported date.
                result += achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
            }
            
            return result;
        }
    }
}
