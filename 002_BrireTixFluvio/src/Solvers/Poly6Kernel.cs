/*
 * The weight is zero outside the kernel and the gradient points along the offset; the factor is
 * computed once from h.
 */
using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
	/// <summary>
	/// Poly6 smoothing kernel, the solver's density kernel: w(r) = 315 / (64 π h^9) * (h² - r²)³.
	/// </summary>
	internal sealed class Poly6Kernel : SmoothingKernel
	{
		public Poly6Kernel(float kernelSize)
			: base(kernelSize)
		{
		}

		protected override void CalculateFactor()
		{
			// _kernelSize6 * _kernelSize3 is h^9.
			_factor = 315.0f / (64.0f * Mathf.PI * _kernelSize6 * _kernelSize3);
		}

		public override float Calculate(ref Vector3 distance)
		{
			float r2 = distance.sqrMagnitude;
			if (r2 > _kernelSizeSq) return 0;

			float v = _kernelSizeSq - r2;
			return _factor * v * v * v;
		}

		public override Vector3 CalculateGradient(ref Vector3 distance)
		{
			float r2 = distance.sqrMagnitude;
			if (r2 > _kernelSizeSq) return Vector3.zero;

			float v = _kernelSizeSq - r2;
			// Differentiating (h² - r²)³ by the offset gives 3(h² - r²)² · (-2 · distance), hence
			// -6.
			return distance * (-6.0f * _factor * v * v);
		}
	}
}
