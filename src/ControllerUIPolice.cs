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

		// misc must be assigned through Misc before this Awake runs.
		misc.Change += (o, e) =>
		{
			if (Stars != null)
			{
				Stars.SetStars(e.CrimeLevel);
			}
		};

		// Status 1 resyncs the displayed stars from the current level.
		Stars.Activity += (obj, e) =>
		{
			if(e.Status == 1)
			{
				Stars.SetStars(misc.Stars);
			}
		};
	}
		
	public ControllerMiscPolice Misc
	{
		get { return misc; }
		set { misc = value; }
	}

	void Start()
	{
		// Update stars
		Stars.SetStars(misc.Stars);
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
		// The slider is shown only while its value is above zero.
		Busted.Active(Busted.Slider.value > 0);
	}
	public void SetRating(int value)
	{
		Stars.Set(value);
	}
}
