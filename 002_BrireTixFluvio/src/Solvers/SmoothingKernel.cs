using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
	/// <summary>
	/// Base class of the SPH smoothing kernels: a weight of the distance between two particles
	/// that falls to zero at the kernel size h.
	/// </summary>
	internal abstract class SmoothingKernel
	{
		protected float _factor;
		protected float _kernelSize;
		protected float _kernelSizeSq;
		protected float _kernelSize3;
		protected float _kernelSize6;
		/// <summary>
		/// Floor for squared distances, so that coinciding particles give no zero divisor.
		/// </summary>
		protected float _minKernelSize;

		/// <summary>
		/// Leaves the kernel without a size until Initialize is called.
		/// </summary>
		protected SmoothingKernel()
		{
		}

		protected SmoothingKernel(float kernelSize)
		{
			Initialize(kernelSize);
		}

		public void Initialize(float kernelSize)
		{
			_kernelSize = kernelSize;
			_kernelSizeSq = kernelSize * kernelSize;
			_kernelSize3 = _kernelSizeSq * kernelSize;
			_kernelSize6 = _kernelSize3 * _kernelSize3;
			_minKernelSize = _kernelSizeSq * 1e-4f;
			CalculateFactor();
		}

		protected abstract void CalculateFactor();

		public abstract float Calculate(ref Vector3 distance);

		public abstract Vector3 CalculateGradient(ref Vector3 distance);

		/// <summary>
		/// Laplacian of the radial weight, w'' + 2w'/r, by central differences of Calculate.
		/// </summary>
		public virtual float CalculateLaplacian(ref Vector3 distance)
		{
			float r = Mathf.Max(distance.magnitude, Mathf.Sqrt(_minKernelSize));
			float e = _kernelSize * 0.01f;
			Vector3 a = new Vector3(r - e, 0, 0), b = new Vector3(r, 0, 0), c = new Vector3(r + e, 0, 0);
			float wa = Calculate(ref a), wb = Calculate(ref b), wc = Calculate(ref c);
			return (wa - 2 * wb + wc) / (e * e) + (wc - wa) / (e * r);
		}
	}
}
