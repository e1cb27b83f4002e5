/*
 * Provides easing curves that map a progress value, first clamped to 0..1, to an eased value. ease
 * dispatches an EaseType to the matching static function, and randomEaseType picks a type at
 * random. The in-out forms split the input at 0.5 and rescale each half. The elastic and back
 * forms take optional shape parameters through overloads. Most curves run from 0 to 1; back and
 * elastic overshoot that range in between.
 */
using UnityEngine;

public class Tweaser
{
	//linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInElastic, easeOutElastic, easeInOutElastic, easeInBack, easeOutBack, easeInOutBack, easeInBounce, easeOutBounce, easeInOutBounce
	public enum EaseType {
		Linear,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc,
		EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	};

	
	public static EaseType randomEaseType() {
		// The enum has 31 members numbered from 0, and Random.Range with ints excludes the
		// maximum, so any member can come back.
		return (EaseType)Random.Range(0, System.Enum.GetValues(typeof(EaseType)).Length);
	}
	
	public static float ease(float n, EaseType type) {
		// Starts as the raw input, so a type with no case would be returned unclamped.
		float x = n;
		
		switch (type) {
			//linear
			case EaseType.Linear:
				x = linear(n);
				break;	
				
			//easeInQuad, easeOutQuad, easeInOutQuad
			case EaseType.EaseInQuad:
				x = easeInQuad(n);
				break;	
			case EaseType.EaseOutQuad:
				x = easeOutQuad(n);
				break;	
			case EaseType.EaseInOutQuad:
				x = easeInOutQuad(n);
				break;

			//easeInCubic, easeOutCubic, easeInOutCubic
			case EaseType.EaseInCubic:
				x = easeInCubic(n);
				break;	
			case EaseType.EaseOutCubic:
				x = easeOutCubic(n);
				break;	
			case EaseType.EaseInOutCubic:
				x = easeInOutCubic(n);
				break;

			//easeInQuart, easeOutQuart, easeInOutQuart
			case EaseType.EaseInQuart:
				x = easeInQuart(n);
				break;	
			case EaseType.EaseOutQuart:
				x = easeOutQuart(n);
				break;	
			case EaseType.EaseInOutQuart:
				x = easeInOutQuart(n);
				break;

			//easeInQuint, easeOutQuint, easeInOutQuint
			case EaseType.EaseInQuint:
				x = easeInQuint(n);
				break;	
			case EaseType.EaseOutQuint:
				x = easeOutQuint(n);
				break;	
			case EaseType.EaseInOutQuint:
				x = easeInOutQuint(n);
				break;

			//easeInSine, easeOutSine, easeInOutSine
			case EaseType.EaseInSine:
				x = easeInSine(n);
				break;	
			case EaseType.EaseOutSine:
				x = easeOutSine(n);
				break;	
			case EaseType.EaseInOutSine:
				x = easeInOutSine(n);
				break;

			//easeInExpo, easeOutExpo, easeInOutExpo
			case EaseType.EaseInExpo:
				x = easeInExpo(n);
				break;	
			case EaseType.EaseOutExpo:
				x = easeOutExpo(n);
				break;	
			case EaseType.EaseInOutExpo:
				x = easeInOutExpo(n);
				break;
				
			//easeInCirc, easeOutCirc, easeInOutCirc
			case EaseType.EaseInCirc:
				x = easeInCirc(n);
				break;	
			case EaseType.EaseOutCirc:
				x = easeOutCirc(n);
				break;	
			case EaseType.EaseInOutCirc:
				x = easeInOutCirc(n);
				break;
				
			//easeInElastic, easeOutElastic, easeInOutElastic
			case EaseType.EaseInElastic:
				x = easeInElastic(n);
				break;	
			case EaseType.EaseOutElastic:
				x = easeOutElastic(n);
				break;	
			case EaseType.EaseInOutElastic:
				x = easeInOutElastic(n);
				break;
				
			//easeInBack, easeOutBack, easeInOutBack
			case EaseType.EaseInBack:
				x = easeInBack(n);
				break;	
			case EaseType.EaseOutBack:
				x = easeOutBack(n);
				break;	
			case EaseType.EaseInOutBack:
				x = easeInOutBack(n);
				break;

			//easeInBounce, easeOutBounce, easeInOutBounce
			case EaseType.EaseInBounce:
				x = easeInBounce(n);
				break;	
			case EaseType.EaseOutBounce:
				x = easeOutBounce(n);
				break;	
			case EaseType.EaseInOutBounce:
				x = easeInOutBounce(n);
				break;
		}
		
		return x;	
	}

	public static float linear(float n)
	{
		n = Mathf.Clamp(n, 0.0F, 1.0F);	
		return n;
	}

	public static float easeInQuad(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		return Mathf.Pow(n, 2);	
	}

	public static float easeOutQuad(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		// Equal to 1 - (1 - n)^2; an input of 0.5 gives 0.75.
		return -n * (n - 2);	
	}

	public static float easeInOutQuad(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// The first half is 2n^2, and the second half is remapped to 0..1 and mirrored, so both
		// meet at 0.5 and 0.75 gives 0.875.
		if ((n) < 0.5f) return 2 * Mathf.Pow(n, 2);
		n = n * 2 - 1;
		return -0.5f * (n * (n - 2) - 1);	
	}

	public static float easeInCubic(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		return Mathf.Pow(n, 3);	
	}

	public static float easeOutCubic(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		// (n - 1)^3 + 1, so an input of 0.5 gives 0.875.
		n -= 1;
		return (Mathf.Pow(n, 3) + 1);	
	}

	public static float easeInOutCubic(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = 2 * n;
		// Scaled to 0..2; the second half is shifted to -1..0, so (n^3 + 2) / 2 runs from 0.5 to
		// 1.
		if (n < 1) return 0.5f * Mathf.Pow(n, 3);
		n -= 2;
		return 0.5f * (Mathf.Pow(n, 3) + 2);	
	}

	public static float easeInQuart(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		return Mathf.Pow(n, 4);	
	}

	public static float easeOutQuart(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n -= 1;
		// 1 - (n - 1)^4, so an input of 0.5 gives 0.9375.
		return -(Mathf.Pow(n, 4) - 1);	
	}

	public static float easeInOutQuart(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = 2 * n;
		if (n < 1) return 0.5f * Mathf.Pow(n, 4);
		n -= 2;
		return -0.5f * (Mathf.Pow(n, 4) - 2);	
	}

	public static float easeInQuint(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		return Mathf.Pow(n, 5);	
	}

	public static float easeOutQuint(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n -= 1;
		return (Mathf.Pow(n, 5) + 1);	
	}

	public static float easeInOutQuint(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = 2 * n;
		if (n < 1) return 0.5f * Mathf.Pow(n, 5);
		n -= 2;
		return 0.5f * (Mathf.Pow(n, 5) + 2);	
	}

	public static float easeInSine(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// 1 - cos(n * pi / 2), a quarter cosine wave.
		return -1 * Mathf.Cos(n * Mathf.PI / 2) + 1;	
	}

	public static float easeOutSine(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		return Mathf.Sin(n * Mathf.PI / 2);	
	}

	public static float easeInOutSine(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// (1 - cos(pi * n)) / 2, which passes through 0.5 at the midpoint.
		return -0.5f * (Mathf.Cos(Mathf.PI * n) - 1);	
	}

	public static float easeInExpo(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// The formula gives 2^-10 (about 0.001) at zero, so zero is returned directly to start
		// exactly at 0.
		if (n == 0) return 0;	
		return Mathf.Pow(2, 10 * (n - 1));	
	}

	public static float easeOutExpo(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		// Likewise, the formula would give 1 - 2^-10 at one, so one is returned exactly.
		if (n == 1) return 1;
		return -Mathf.Pow(2, -10 * n) + 1;	
	}

	public static float easeInOutExpo(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		if (n == 0) return 0;
		if (n == 1) return 1;
		n = 2 * n;
		if (n < 1) return 0.5f * Mathf.Pow(2, 10 * (n - 1));
		n = n - 1;
		// The second half is rescaled to 0..1 and mirrors the first, so together they span 0..1
		// with the midpoint at 0.5.
		return 0.5f * (-1 * Mathf.Pow(2, -10 * n) + 2);	
	}

	public static float easeInCirc(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// 1 - sqrt(1 - n^2), an arc of the unit circle.
		return -1 * (Mathf.Sqrt(1 - n * n) - 1);	
	}

	public static float easeOutCirc(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = n - 1;
		// sqrt(1 - (n - 1)^2), so an input of 0.5 gives about 0.866.
		return Mathf.Sqrt(1 - n * n);	
	}

	public static float easeInOutCirc(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = n * 2;
		if (n < 1) return -0.5F * (Mathf.Sqrt(1 - Mathf.Pow(n, 2)) - 1);
		n = n - 2;
		return 0.5f * (Mathf.Sqrt(1 - Mathf.Pow(n, 2)) + 1);	
	}

	//easeInElastic takes 2 additional parameters: amplitude and period
	public static float easeInElastic(float n)
	{
		// Passing -1 selects the default amplitude and period.
		return easeInElastic(n, -1, -1);	
	}

	//default amplitude=1, period=0.3 becomes amplitude=1, period=(0.3F/4) after calculation
	public static float easeInElastic(float n, float amplitude, float period)
	{
		n = Mathf.Clamp(n, 0, 1);
		
		//assign default period
		if (period <= -1) period = 0.3f;
		// Any value at or below -1 means use the default.
		if (amplitude <= -1) amplitude = 1;
		
		float s;
		
		// Amplitudes below 1 are raised to 1 with phase s = period / 4; otherwise s = period / (2
		// * pi) * asin(1 / amplitude), which also gives period / 4 at amplitude 1, so with the
		// default period 0.3, s is 0.075.
		if (amplitude < 1) {
			amplitude = 1;
			s = period / 4;
		}
		else s = (period / (2 * Mathf.PI)) * Mathf.Asin(1 / amplitude);
		n = n - 1;
		// n runs from -1 to 0, so the envelope grows from 2^-10 to 1, and at an input of 1 the
		// sine term gives exactly 1 with default settings.
		return -1 * (amplitude * Mathf.Pow(2, 10 * n) * Mathf.Sin((n - s) * (2 * Mathf.PI) / period));
	}
	
	//easeOutElastic takes 2 additional parameters: amplitude and period
	public static float easeOutElastic(float n)
	{
		return easeOutElastic(n, -1, -1);	
	}
	
	//default amplitude=1, period=0.3 becomes amplitude=1, period=(0.3F/4) after calculation
	public static float easeOutElastic(float n, float amplitude, float period)
	{
		n = Mathf.Clamp(n, 0, 1);
		//assign default period
		if (period <= -1) period = 0.3f;
		if (amplitude <= -1) amplitude = 1;
		
		float s;
		
		if (amplitude < 1) {
			amplitude = 1;
			s = period / 4;
		}
		else s = period / (2 * Mathf.PI) * Mathf.Asin(1 / amplitude);
		
		// At an input of 0 with amplitude 1, the sine term is -1, so the result starts at 0 and
		// then decays toward 1 while oscillating.
		return amplitude * Mathf.Pow(2, -10 * n) * Mathf.Sin((n - s) * (2 * Mathf.PI / period)) + 1;	
	}
	
	//easeInOutElastic takes 2 additional parameters: amplitude and period
	public static float easeInOutElastic(float n)
	{
		return easeInOutElastic(n, -1, -1);	
	}

	//default amplitude=1, period=0.5 becomes amplitude=1, period=(0.5F/4) after calculation
	public static float easeInOutElastic(float n, float amplitude, float period)
	{
		n = Mathf.Clamp(n, 0, 1);
		
		//assign default period
		if (period <= -1) period = .5f;
		if (amplitude <= -1) amplitude = 1;
		
		float s;
		
		if (amplitude < 1) {
			amplitude = 1;
			s = period / 4;
		}
		else s = period / (2 * Mathf.PI) * Mathf.Asin(1 / amplitude);
		n = n * 2;
		
		// Each half is the in or out curve scaled by 0.5, with the default period here being 0.5.
		if (n < 1) {
			n = n - 1;
			return -0.5f * (amplitude * Mathf.Pow(2, 10 * n) * Mathf.Sin((n - s) * 2 * Mathf.PI / period));
		}
		n = n - 1;
		return amplitude * Mathf.Pow(2, -10 * n) * Mathf.Sin((n - s) * 2 * Mathf.PI / period) * 0.5f + 1;	
	}
	
	//easeInBack takes an additional parameter: s
	public static float easeInBack(float n)
	{
		return easeInBack(n, 1.70158f);	
	}
	
	//default s = 1.70158
	public static float easeInBack(float n, float s)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// n^2((s + 1)n - s) dips below zero first; at 0.5 with the default s it gives about
		// -0.088.
		return n * n * ((s + 1) * n - s);	
	}
	
	//easeOutBack takes an additional parameter: s
	public static float easeOutBack(float n)
	{
		return easeOutBack(n, 1.70158f);	
	}
	
	//default s = 1.70158
	public static float easeOutBack(float n, float s)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = n - 1;
		// The mirror image of easeInBack, overshooting 1; at 0.5 it gives about 1.088.
		return n * n * ((s + 1) * n + s) + 1;	
	}
	
	//easeInOutBack takes an additional parameter: s
	public static float easeInOutBack(float n)
	{
		return easeInOutBack(n, 1.70158f);	
	}
	
	//default s = 1.70158
	public static float easeInOutBack(float n, float s)
	{
		n = Mathf.Clamp(n, 0, 1);
		n = n * 2;
		
		if (n < 1) {
			// s is enlarged by 1.525 in both halves to strengthen the overshoot.
			s *= 1.525f;
			return 0.5f * (n * n * ((s + 1) * n - s));
		}
		n -= 2;
		s *= 1.525f;
		return 0.5f * (n * n * ((s + 1) * n + s) + 2);
	}
	
	//easeInBounce(thisInt:Float):Float requires easeOutBounce(thisInt:Float):Float
	public static float easeInBounce(float n)
	{
		n = Mathf.Clamp(n, 0, 1);	
		// Plays easeOutBounce backwards by reflecting both its input and its output.
		return 1 - easeOutBounce(1 - n);	
	}

	public static float easeOutBounce(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		
		// Four parabolas with coefficient 7.5625 (2.75 squared); the first reaches 1 at 1/2.75,
		// and the last ends at exactly 1 because 7.5625 * (0.125 / 2.75)^2 + 0.984375 = 1.
		if (n < (1 / 2.75)) {
			return 7.5625f * n * n;
		}
		else if (n < (2 / 2.75f)) {
			n = (n - (1.5f / 2.75f));
			return 7.5625f * n * n + .75f;
		}
		else if (n < (2.5f / 2.75f)) {
			n = (n - (2.25f / 2.75f));
			return 7.5625f * n * n + .9375f;
		}
		else {
			n = (n - (2.625f / 2.75f));
			return 7.5625f * n * n + .984375f;
		}
	}

	//easeInOutBounce(thisInt:Float):Float requires easeInBounce(thisInt:Float):Float, easeOutBounce(thisInt:Float):Float
	public static float easeInOutBounce(float n)
	{
		n = Mathf.Clamp(n, 0, 1);
		
		// The first half uses easeInBounce squeezed into 0..0.5, and the second uses easeOutBounce
		// lifted into 0.5..1.
		if (n < 0.5f) return easeInBounce(n * 2) * 0.5f;
		return easeOutBounce(n * 2 - 1) * 0.5f + 0.5f;
		
	}
}
