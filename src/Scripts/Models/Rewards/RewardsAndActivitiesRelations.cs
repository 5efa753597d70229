/*
 * Maps each activity page type to the reward piece ids that the activity awards. The lite map
 * spreads six ids over three pages, two each, while the full map gives one id to each of six
 * pages. GetPieceIdByActivity chooses the map by whether the app is the full version.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    public static class RewardsAndActivitiesRelations
    {
        private static readonly Dictionary<Type, List<string>> RewardPieceAndActivityRelationsLite =
            new Dictionary<Type, List<string>>
                {
                    {typeof (LearnToBlendPage), new List<string> {1.ToString(), 2.ToString()}},
                    {typeof (TryReadingPage), new List<string> {3.ToString(), 4.ToString()}},
                    {typeof (Assets.Scripts.Pages.MakeWordsPage), new List<string> {5.ToString(), 6.ToString()}}
                };

        private static readonly Dictionary<Type, List<string>> RewardPieceAndActivityRelations =
            new Dictionary<Type, List<string>>
                {
                    {typeof (LearnToBlendPage), new List<string> {1.ToString()}},
                    {typeof (TryReadingPage), new List<string> {2.ToString()}},
                    {typeof (Assets.Scripts.Pages.MakeWordsPage), new List<string> {3.ToString()}},
                    {typeof (BaseballPage), new List<string> {4.ToString()}},
                    {typeof (MagicForestPage), new List<string> {5.ToString()}},
                    {typeof (RocketPage), new List<string> {6.ToString()}}
                };

        /// <summary>
        /// An unmapped type logs an error and returns null. A found list is the one stored in the
        /// map, not a copy, so changing it changes later lookups.
        /// </summary>
        public static List<string> GetPieceIdByActivity(Type activityType)
        {
            var dict = Assets.CyneTec.Unity3D.Application.ApplicationBase.Current.IsFullVersion ? RewardPieceAndActivityRelations : RewardPieceAndActivityRelationsLite;
            if (dict.ContainsKey(activityType)) return dict[activityType];
            Debug.LogError("RewardsWorkshopPage - GetPieceIdByActivity: Unknown type " + activityType);
            return null;
        }
    }
}
