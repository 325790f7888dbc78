using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
	/// <summary>
	/// Smoothing kernel based on viscosity for calculating neighbor contributions.
	/// </summary>
	internal sealed class ViscosityKernel : SmoothingKernel
	{
		public ViscosityKernel()
		{
		}

		public ViscosityKernel(float kernelSize)
			: base(kernelSize)
		{
		}

		protected override void CalculateFactor()
		{
			// The factor is 15 / (2π h³); for example, h = 1 gives about 2.387.
			_factor = 15.0f / (Mathf.PI * 2 * _kernelSize3);
		}

		/// <summary>
		/// Calculate weight w of this kernel for given position relative to neighbor.
		/// </summary>
		public override float Calculate(ref Vector3 distance)
		{
			// Distance is over kernel size, not necessary to calculate weights.
			var distanceSqr = distance.sqrMagnitude;
			// Weights are zero outside the support radius. Comparing squared values avoids a
			// square root for distant particles.
			if (distanceSqr > _kernelSizeSq) return 0.0f;

			// Clamping small squared distances keeps the h / (2r) term finite when two particles
			// coincide.
			if (distanceSqr < _minKernelSize) distanceSqr = _minKernelSize;

			var r = Mathf.Sqrt(distanceSqr);

			// Pre-compute the power 3
			var r3 = r * r * r;

			// w(r) = e * (-r^3 / (2 * h^3) + r^2 / h^2 + h / (2 * r) - 1)
			return _factor * (-r3 / (2 * _kernelSize3) + distanceSqr / _kernelSizeSq + _kernelSize / (2 * r) - 1);
		}

		/// <summary>
		/// Calculate gradient of weight ∇w of this kernel for given position relative to neighbor.
		/// </summary>
		public override Vector3 CalculateGradient(ref Vector3 distance)
		{
			// Distance is over kernel size, not necessary to calculate weights.
			var distanceSqr = distance.sqrMagnitude;
			if (distanceSqr > _kernelSizeSq) return Vector3.zero;

			if (distanceSqr < _minKernelSize) distanceSqr = _minKernelSize;

			var r = Mathf.Sqrt(distanceSqr);
			var r3 = r * r * r;

			//∇w(r) = e * (-3 * r / (2 * h^3) + 2 / h^2 - h / (2 * r^3))
			var scalarFactor = _factor * (-3.0f * r / (2 * _kernelSize3) +
			                              2.0f / _kernelSizeSq -
			                              _kernelSize / (2 * r3));
			// Grad = scalarFactor * distance
			return new Vector3(distance.x * scalarFactor, distance.y * scalarFactor, distance.z * scalarFactor);
		}

		/// <summary>
		/// Calculate Laplacian w of this kernel for given distance to a position.
		/// </summary>
		public override float CalculateLaplacian(ref Vector3 distance)
		{
			// Distance is over kernel size, not necessary to calculate weights.
			var distanceSqr = distance.sqrMagnitude;
			if (distanceSqr > _kernelSizeSq) return 0.0f;

			if (distanceSqr < _minKernelSize) distanceSqr = _minKernelSize;

			var r = Mathf.Sqrt(distanceSqr);
			// ∇²w(r) = 45 / (π * h^6) * (h - r)
			return _factor * (6.0f / _kernelSize3) * (_kernelSize - r);
		}
	}
}
