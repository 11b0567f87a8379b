using UnityEngine;

/// <summary>
/// A generator of smoothly changing random numbers
/// It uses a custom version of Perlin noise
/// </summary>
public class SmoothRandom {
    
    const float SPEED_OFFSET = 0.01f;
    static FractalNoise s_Noise;


	/// <summary>
	/// Returns a vector 3 of smoothly random values.
	/// </summary>
	/// <returns>
	/// The vector3.
	/// </returns>
	/// <param name='speed'>
	/// Speed.
	/// </param>	
	public static Vector3 GetVector3(float speed)
	{
		// The sample point moves with game time. At speed 1 after 10 s the offset is 0.1.
		float noiseOffset = Time.time * SPEED_OFFSET * speed;
		
		return new Vector3(Get().HybridMultifractal(noiseOffset, 15.73f, 0.58f), 
						   Get().HybridMultifractal(noiseOffset, 63.94f, 0.58f), 
						   Get().HybridMultifractal(noiseOffset, 0.2f, 0.58f));
	}

	/// <summary>
	/// Returns a smoothly random float value.
	/// </summary>
	/// <returns>
	/// The value.
	/// </returns>
	/// <param name='speed'>
	/// Speed.
	/// </param>	
	public static float Get(float speed)
	{
		float noiseOffset = Time.time * SPEED_OFFSET * speed;
		
		// The extra 0.01 makes this drift 100 times slower than GetVector3 at the same speed.
		return Get().HybridMultifractal(noiseOffset * 0.01f, 15.7f, 0.65f);
	}

	static FractalNoise Get()
	{
		// One noise instance is created on first use and shared by every caller.
		if (s_Noise == null) s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
		
		return s_Noise;
	}
}
