/*
 * Singleton that mirrors the star level of the assigned ControllerMiscPolice onto the
 * UIPoliceStars widget. It pushes the level on Start, on every Change from the misc, and whenever
 * Stars reports Activity status 1.
 */
using UnityEngine;

public class ControllerUIPolice : MonoBehaviour
{
	ControllerMiscPolice misc;
	
	public static ControllerUIPolice I;

	void Awake()
	{
		if(I == null)
		{
			I = this;
		}
		else
		{
			Destroy(this);
			return;
		}

		Stars.Activity += (obj, e) =>
		{
			if(e.Status == 1 && misc != null)
			{
				Stars.SetStars(misc.Stars);
			}
		};
	}
		
	public ControllerMiscPolice Misc
	{
		get { return misc; }
		set
		{
			if (misc == value)
			{
				return;
			}
			misc = value;
			if (misc == null)
			{
				return;
			}

			// Stars follow crime level changes of the assigned misc.
			misc.Change += (o, e) =>
			{
				if (Stars != null)
				{
					Stars.SetStars(e.CrimeLevel);
				}
			};
		}
	}

	void Start()
	{
		// Update stars
		if (misc != null)
		{
			Stars.SetStars(misc.Stars);
		}
	}
	public UIPoliceStars Stars;
	public UISlider Busted;
	public UISlider CrimeRate;

	public void SetStars(bool useStars) 
	{
	}
	public void SetBusted(float value, float p)
	{
		Busted.Set(value, p);
		// The busted slider stays visible only while its value is above zero.
		Busted.Active(Busted.Slider.value > 0);
	}
	public void SetRating(int value)
	{
		Stars.Set(value);
	}
}
