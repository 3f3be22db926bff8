/*
 * Chooses the piggy bank offer threshold for the user's Bank live event and caches the choice. The
 * event ID and offer name are persisted, so the same event keeps the same offer after the
 * in-memory cache is lost. The LiveEvent overload only resolves the event and hands its
 * ScheduleData to the main overload. GetCoins maps a level's star count to bank coins. ResetData
 * clears both the cache and the persisted fields.
 */
using LiveEvents;
using LiveEvents.Model;
using Model;
using Questing;
using System;
using System.Linq;
using UnityEngine;
using Util;

namespace State
{
	public sealed class BankState : PersistableStateHandler
	{
		private const string EVENT_ID = "eventID";
		private const string BANK_OFFER_NAME = "bankOfferName";

		/// <summary>
		/// In-memory cache only; after a restart it is rebuilt from the persisted offerName.
		/// </summary>
		private GameConfig.PiggyBankThreshold currentThreshold;

		public BankState()
		{
		}

		public string eventID
		{
			get
			{
				return this.GetValue<string>("eventID", string.Empty);
			}
			set
			{
				this.SetValue<string>("eventID", value, true);
			}
		}

		public string offerName
		{
			get
			{
				return this.GetValue<string>("bankOfferName", string.Empty);
			}
			set
			{
				this.SetValue<string>("bankOfferName", value, true);
			}
		}

		public GameConfig.PiggyBankThreshold GetBankThreshold(LiveEvent piggyEvent = null)
		{
			// A null argument falls back to the active Bank-type event, and no event at all gives
			// null.
			piggyEvent = (piggyEvent ?? GlobalState.LiveEventService.GetEventByType(QuestType.Bank));

			if (piggyEvent != null)
			{
				return this.GetBankThreshold(piggyEvent.ScheduleData);
			}

			return null;
		}

		public GameConfig.PiggyBankThreshold GetBankThreshold(ScheduleData scheduleData)
		{
			// Fast path: the cache is used only for the same event key it was chosen for.
			if (this.currentThreshold != null && scheduleData.EventKey == this.eventID)
			{
				return this.currentThreshold;
			}

			var piggyBankConfig = SingletonBehaviour<GlobalState>.Instance.Config.liveEvent.piggyBankConfig;

			if (this.offerName != string.Empty && scheduleData.EventKey == this.eventID)
			{
				// Restores the earlier choice by name. If no config entry has that name, the
				// result is null and ResetData below clears the persisted fields.
				this.currentThreshold = piggyBankConfig.bankThreshold.FirstOrDefault((GameConfig.PiggyBankThreshold threshold) => threshold.offerName == this.offerName);
			}
			else
			{
				this.currentThreshold = null;
				var user = GlobalState.User;
				var now = DateTimeUtil.GetUnixTime();

				// Elapsed days round up, e.g. 90000 seconds is about 1.04 days and gives 2.
				var daysSinceLastLogin = Mathf.Ceil((float)TimeSpan.FromSeconds(now - user.lastTimePlayed).TotalDays);
				// A stored value of zero or less counts as 0 days.
				var daysSinceLastOffer = user.daysSinceLastBankOffer <= 0L ? 0f : Mathf.Ceil((float)TimeSpan.FromSeconds(now - user.daysSinceLastBankOffer).TotalDays);
				var daysSinceLastPurchase = user.hasPaid <= 0L ? 0f : Mathf.Ceil((float)TimeSpan.FromSeconds(now - user.hasPaid).TotalDays);

				// Average revenue per purchase, e.g. 30 over 3 purchases gives 10. It is 0 with no
				// purchases, which avoids dividing by zero.
				float avgPurchaseRevenue = user.totalPurchases <= 0L ? 0f : (user.totalGrossRevenue / user.totalPurchases);

				foreach (GameConfig.PiggyBankThreshold threshold in piggyBankConfig.bankThreshold)
				{
					// Each range test is skipped when its min and max are both 0. Otherwise min is
					// inclusive and max exclusive, e.g. min 100 and max 500 match balances 100 to
					// 499.
					var validBalance = (threshold.minCoinBalance == 0 && threshold.maxCoinBalance == 0) || (threshold.minCoinBalance <= user.purchasables.coins.quantity && threshold.maxCoinBalance > user.purchasables.coins.quantity);
					var validLevel = (threshold.minUserLevel == 0 && threshold.maxUserLevel == 0) || (threshold.minUserLevel <= user.maxLevel && threshold.maxUserLevel > user.maxLevel);
					var validOffer = (threshold.minOffersShown == 0 && threshold.maxOffersShown == 0) || (threshold.minOffersShown <= user.bankOffersShown && threshold.maxOffersShown > user.bankOffersShown);
					var validOffers = (threshold.minOffersPurchases == 0 && threshold.maxOffersPurchases == 0) || (threshold.minOffersPurchases <= user.bankOffersPurchases && threshold.maxOffersPurchases > user.bankOffersPurchases);
					var validRevenue = (threshold.minGrossRevenue == 0 && threshold.maxGrossRevenue == 0) || (threshold.minGrossRevenue <= avgPurchaseRevenue && threshold.maxGrossRevenue > avgPurchaseRevenue);
					var validLastPurchase = (threshold.minDaysSinceLastPurchase == 0 && threshold.maxDaysSinceLastPurchase == 0) || (threshold.minDaysSinceLastPurchase <= daysSinceLastPurchase && threshold.maxDaysSinceLastPurchase > daysSinceLastPurchase);
					// A value of -1 disables the test; otherwise the user needs at least that many
					// days.
					var validLogin = threshold.daysSinceLastLogin == -1 || threshold.daysSinceLastLogin <= daysSinceLastLogin;
					var validBankOffer = threshold.daysSinceLastOffer == -1 || threshold.daysSinceLastOffer <= daysSinceLastOffer;

					// There is no break, so the last matching threshold in config order wins.
					if (validBalance && validLevel && validOffer && validOffers && validLogin && validBankOffer && validRevenue && validLastPurchase)
					{
						this.currentThreshold = threshold;
					}
				}
			}

			// A match is persisted. No match clears the persisted fields, so the next call
			// evaluates the rules again.
			if (this.currentThreshold != null)
			{
				this.eventID = scheduleData.EventKey;
				this.offerName = this.currentThreshold.offerName;
			}
			else
			{
				ResetData();
			}

			return this.currentThreshold;
		}

		public int GetCoins(int stars, bool isHardLevel)
		{
			var piggyBankConfig = SingletonBehaviour<GlobalState>.Instance.Config.liveEvent.piggyBankConfig;
			var coins = 0;

			// Hard and normal levels use separate tables. A star count with no entry earns 0
			// coins.
			var bankCoins = isHardLevel ? piggyBankConfig.hardLevelsCoins : piggyBankConfig.normalLevelsCoins;

			var selectedItem = bankCoins.FirstOrDefault((GameConfig.LiveEventConfig.PiggyBankConfig.PiggyBankCoins item) => item.stars == stars);
			if (selectedItem != null)
			{
				coins = selectedItem.coins;
			}

			return coins;
		}

		public void ResetData()
		{
			this.currentThreshold = null;
			this.eventID = string.Empty;
			this.offerName = string.Empty;
		}
	}
}
