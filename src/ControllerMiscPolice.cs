/*
 * Singleton holding the police crime rating. Crime reports only record the largest value since the
 * last flush. Each time TransactTimer fires, Update adds that pending value to the rating, stores
 * rating and level in args and raises Change. While stars are above zero and YOU_SEE is false,
 * timerCheck periodically reports a negative value that lowers the rating. The star setters and
 * ChangeBusted also raise Change. Because args is reset after each event, handlers must read it
 * during the call.
 */
using System;
using UnityEngine;

public class ControllerMiscPolice : MonoBehaviour {
	
	#region Static
	
	private static ControllerMiscPolice inst;
	
	public static ControllerMiscPolice I
	{
		get
		{
			if (inst == null)
            {
				GameObject g = new GameObject(typeof(ControllerMiscPolice).ToString());
				inst = g.AddComponent<ControllerMiscPolice>();
			}
			return inst;
		}
	}
	
	#endregion
	
	public event EventHandler<PoliceMiscEventArgs> Change = delegate {};
	
	PoliceMiscEventArgs args = new PoliceMiscEventArgs();
	
	/// <summary>
	/// ratingLevels is static, so it is already set when this instance initializer runs, even
	/// though it is declared below.
	/// </summary>
	PoliceCrimeRating m_rating = new PoliceCrimeRating(ratingLevels);
	static readonly int[] ratingLevels = new int[] { 0, 10, 50, 150, 500, 1000 };
	
	bool m_IsTakeRating = true;
	
	/// <summary>
	/// -1000 marks that no report is pending; UpdateTransaction treats it as zero.
	/// </summary>
	int TransactRating = -1000;	
	
	[SerializeField]
	int m_SpeedPoliceStar = 1; // Speed of decline in stars
	
	MasterTimer timerCheck = new MasterTimer(10, 10, 1);

	MasterTimer TransactTimer = new MasterTimer(0.3f, 0.3f, 1f);

	void Awake()
	{
		if(inst == null)
		{
			inst = this;
		}
		else
		{
			Destroy(this);
			return;
		}
	}
	
	#region Interface
	
        /// <summary>
	/// returns PoliceCrimeRating object that manipulates MinStar and Rating
	/// </summary>
	public PoliceCrimeRating CrimeRating
	{
		get { return m_rating; }
	}

        /// <summary>
	/// The current star count, from 1-5 (0 if no star)
	/// </summary>
	/// <value>The stars.</value>
	public int Stars {
		get { return m_rating.Level; }
		set {
			if (m_rating.Level == value) {
				return;
			}
			m_rating.Level = value;
            args.CrimeLevel1(m_rating.Level);
            SendChange();
        }
    }

    /// <summary>
    /// The minimum star count available for the current level
    /// </summary>
    /// <value>The minimum star.</value>
    public int MinStar {
		get {
			return m_rating.CrimeLevel.MinStar;
		}
		set {
			var oldStar = m_rating.Level;
			m_rating.CrimeLevel.MinStar = value;
			m_rating.Level = m_rating.Level; // trigger udpate
			// Level is written to args only when the new limit moved the star count, but Change is
			// raised either way.
			if (oldStar != m_rating.Level) {
                args.CrimeLevel1(m_rating.Level);
            }
            SendChange();
        }
    }

    /// <summary>
    /// The maximum star count available for the current level
    /// </summary>
    /// <value>The max star.</value>
    public int MaxStar {
		get {
			return m_rating.CrimeLevel.MaxStar;
		}
		set {
			var oldStar = m_rating.Level;
			m_rating.CrimeLevel.MaxStar = value;
			m_rating.Level = m_rating.Level; // trigger udpate
			if (oldStar != m_rating.Level) {
                args.CrimeLevel1(m_rating.Level);
            }
            SendChange();
        }
    }	
	
	#endregion
	
	public bool IsTakeRating { 
		get { return m_IsTakeRating; }
		set {m_IsTakeRating = value;}
	}
	
	void UpdateTransaction()
	{		
		// With nothing pending, zero is added and Change still fires, so subscribers get the
		// rating on every tick.
		int TransRating = TransactRating == -1000 ? 0 : TransactRating;

		args.CurrentCrimeRating1(
            m_rating.AddAndUpdate(TransRating),
            m_rating.RatingForNextStar()
        );

        args.CrimeLevel1(m_rating.Level);
        SendChange();
		TransactRating = -1000;
	}
	
	public void UpdateRating(int value)
	{
		// Reports are dropped while IsTakeRating is false, and zero reports are ignored.
		if (!m_IsTakeRating || value == 0) 
		{
			return;
		}

		// Only the maximum survives a window: reports of 10 and 50 apply 50, not 60. A positive
		// report also overrides a decay report.
		if(TransactRating < value)
		{
			TransactRating = value;
		}
	}
	void SendChange()
	{
		Change(this, args);
		args.Reset();
	}
	
	#region Crime Reactions
	
	// Reacting on commiting crime	
	public void CommitedCrime (object crime, RatingEventArgs ratingEventArgs)
	{
		UpdateRating (ratingEventArgs.Rating);
	}
	
	
	#endregion
	
	// Busted
	public void ChangeBusted (float value)
	{
		BustedValue += value;
		// BustedValue accumulates without a limit; the flag turns true once it reaches 1.
		args.Busted1(BustedValue, BustedValue >= 1f);
		SendChange();
	}
	
	float BustedValue;
	public bool YOU_SEE = false;

	void Update()
	{
		if(TransactTimer.UpdateAndReset())
		{
			UpdateTransaction();
		}

		if (m_rating.Level > 0)
		{
			if (!YOU_SEE)
			{
				if(timerCheck.UpdateAndReset())
				{
					// Decay scales with stars: speed 1 at 3 stars reports -3. It goes through
					// UpdateRating, so it is subject to the same filtering.
					UpdateRating(-m_SpeedPoliceStar * m_rating.Level);		
				}
			}
			else {
				// While seen, the decay timer restarts, so decay waits a full interval after sight
				// is lost.
				timerCheck.Reset();
			}
		}
	}

}
