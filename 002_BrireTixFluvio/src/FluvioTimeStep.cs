namespace BrireTix.Fluvio
{
	/// <summary>
	/// The time step of one fluid frame, split into solver iterations. A particle's velocity is a
	/// displacement per iteration, so an acceleration changes it by dt2_iter * acceleration.
	/// </summary>
	public struct FluvioTimeStep
	{
		public float dt;
		public float dt_iter;
		public float dt2_iter;
		public float inv_iter;

		public FluvioTimeStep(float dt, int iterations)
		{
			this.dt = dt;
			inv_iter = 1.0f / iterations;
			dt_iter = dt * inv_iter;
			dt2_iter = dt_iter * dt_iter;
		}
	}
}
