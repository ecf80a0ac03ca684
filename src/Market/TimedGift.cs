/*
 * Unity component that grants a fixed amount of one currency at intervals. Each LateUpdate
 * compares the time since RewardDate with the wait built from the day, minute and second fields.
 * Once the wait is reached it gives Gift through Store.Current, raises GiftReceived with the
 * measured stock change and moves RewardDate to now, which restarts the wait. TimeElapsed and
 * TimeLeft read the same RewardDate, so both count from the last grant.
 */
using UnityEngine;
using System;

namespace Market
{
    public class TimedGift : MonoBehaviour
    {
        [SerializeField] private string                  m_currencyId;
        [SerializeField] private float                   m_gift;
        [SerializeField] private float                   m_daysToWait;
        [SerializeField] private float                   m_minutesToWait;
        [SerializeField] private float                   m_secondsToWait;
        [SerializeField] private StorageSJSON            m_storage;

        private DateTime m_rewardDate;

        public delegate void GiftTimeHandler(float coinsReceived);
        public event GiftTimeHandler GiftReceived;

        #region accessors

        public string CurrencyId
        {
            get {return m_currencyId;}
            set {m_currencyId = value;}
        }
        public Currency Currency
        {
            get {return Store.Current.FindCurrency(CurrencyId);}
        }
        public float Gift
        {
            get  {return m_gift;}
            set  {m_gift = value;}
        }
        public float DaysToWait
        {
            get {return m_daysToWait;}
            set {m_daysToWait = value;}
        }
        public float MinutesToWait
        {
            get {return m_minutesToWait;}
            set {m_minutesToWait = value;}
        }
        public float SecondsToWait
        {
            get {return m_secondsToWait;}
            set {m_secondsToWait = value;}
        }
        public virtual DateTime RewardDate
        {
            get {return m_rewardDate;}
            set 
            {
                m_rewardDate = value;
            }
        }

        #endregion
        void Awake()
        {
            // Starting the clock at wake-up means the first gift arrives one full interval after
            // the component starts, not immediately.
            m_rewardDate = DateTime.Now;
        }
        void LateUpdate()
        {
            // Get Time elapsed since the last reward
            TimeSpan ts = TimeElapsed();
            
			// The three fields add up: 0 days, 5 minutes and 30 seconds give a 5:30 wait. With all
			// three at zero, the check passes on every frame.
			if(ts >= TimeSpan.FromDays(DaysToWait) + TimeSpan.FromMinutes(MinutesToWait) + TimeSpan.FromSeconds(SecondsToWait))
            {
                Currency currency = Currency;
                // When the currency id resolves to nothing, RewardDate is left unchanged, so the
                // same check passes again on the next frame.
                if(currency != null)
                {
                    // We'll be able to know the difference between before and after the transaction
                    float v = currency.Stock;
                    
                    // Give Currency
                    Store.Current.Give(currency, Gift);
                    
                    // Calculate the difference
                    v = currency.Stock - v; 
                    
                    // Send Event
                    if(GiftReceived != null)
                        GiftReceived(v);

                    // Set gift moment date
                    RewardDate = DateTime.Now; 
                }
            }
        }

		public TimeSpan TimeElapsed()
		{
            return DateTime.Now - RewardDate;
		}
		public TimeSpan TimeLeft()
		{
            // Goes negative once the wait is over and the grant has not yet been made.
            return RewardDate.AddDays(DaysToWait)
                             .AddMinutes(MinutesToWait)
                             .AddSeconds(SecondsToWait) - DateTime.Now;
		}
    }
}
