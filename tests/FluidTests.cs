using System;
using System.Collections.Generic;
using System.Linq;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Attractors;
using BrireTix.Fluvio.BroadPhase;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.Fluvio.Plugins;
using BrireTix.Fluvio.Solvers;
using UnityEngine;
using Xunit;

// The fluid library's core, run as a scene holds it: a Fluid, a child stream emitter that finds
// its fluid upwards, and colliders whose objects count the messages they get.
public class FluidTests
{
	public class Counter : MonoBehaviour
	{
		public int collisions;

		void OnCollisionEnter(Collision collision) { collisions++; }
	}

	static Fluid fluid;
	static FluidStreamEmitter emitter;

	// An XY fluid at the origin; its emitter shoots particles from one point with a force.
	static void Load(Vector3 at, Vector3 force, int maxParticles, Action build = null)
	{
		Engine.Reset();
		Engine.RegisterScene("fluid", () =>
		{
			fluid = new GameObject("Fluid").AddComponent<Fluid>();
			fluid.dimensions = FluidAxes.XY;
			var child = new GameObject("Emitter");
			child.transform.parent = fluid.transform;
			child.transform.position = at;
			emitter = child.AddComponent<FluidStreamEmitter>();
			emitter.radius = 0;
			emitter.position = -force.normalized;
			emitter.endPosition = Vector3.zero;
			emitter.forceMultiplier = force.magnitude;
			if (build != null) build();
		});
		Engine.LoadLevel("fluid");
		// In play mode a new maxParticles is pending until the fluid's next step applies it.
		emitter.maxParticles = maxParticles;
	}

	static Counter Sphere(Vector3 at, float radius)
	{
		var go = new GameObject("Sphere");
		go.transform.position = at;
		var sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		return go.AddComponent<Counter>();
	}

	static FluidParticle[] Particles()
	{
		FluidParticle[] particles = null;
		fluid.GetParticles(ref particles);
		return particles;
	}

	[Fact]
	public void EmitsUpToMaxParticlesThatFallUnderGravity()
	{
		Load(new Vector3(0, 5, 0), new Vector3(600, 0, 0), 5);
		Engine.Run(1f);

		Assert.Equal(5, emitter.particleCount);
		Assert.Equal(5, fluid.activeParticleCount);
		Assert.Equal(5, Particles().Length);
		foreach (var particle in Particles()) Assert.True(particle.position.y < 4f, "y " + particle.position.y);
	}

	[Fact]
	public void ParticlesDespawnAtTheEndOfTheirLife()
	{
		Load(Vector3.zero, new Vector3(600, 0, 0), 3);
		emitter.emission = 3;
		emitter.particleLife = 0.5f;
		Engine.Run(0.25f);
		Assert.Equal(3, emitter.particleCount);

		emitter.emit = false;
		Engine.Run(0.5f);
		Assert.Equal(0, emitter.particleCount);
		Assert.Equal(0, fluid.activeParticleCount);
	}

	[Fact]
	public void ParticlesCloserThanTheSmoothingDistanceArePushedApart()
	{
		Load(Vector3.zero, Vector3.zero, 2);
		emitter.emit = false;
		emitter.EmitOne(new Vector3(0, 0, 0), Vector3.zero);
		emitter.EmitOne(new Vector3(0.6f * fluid.smoothingDistance, 0, 0), Vector3.zero);
		float before = Vector3.Distance(Particles()[0].position, Particles()[1].position);

		for (int i = 0; i < 10; i++) Engine.Frame();

		float after = Vector3.Distance(Particles()[0].position, Particles()[1].position);
		Assert.True(after > before * 1.3f, before + " -> " + after);
	}

	// Landed off its top, particles never get inside the sphere: they slide round it and fall off.
	[Fact]
	public void ParticlesSlideOffASolidSphereThatGetsOnCollisionEnter()
	{
		Counter sphere = null;
		Load(new Vector3(0.3f, 2.5f, 0), new Vector3(0, -300, 0), 4, () => sphere = Sphere(Vector3.zero, 1f));
		for (int i = 0; i < 180; i++)
		{
			Engine.Frame();
			foreach (var particle in Particles()) Assert.True(particle.position.magnitude > 0.99f, "r " + particle.position.magnitude);
		}

		Assert.True(sphere.collisions > 0);
		Assert.Equal(4, Particles().Length);
		foreach (var particle in Particles()) Assert.True(particle.position.y < -1f, "y " + particle.position);
	}

	// The destructor stands away from the origin: its box and the splashes go with it.
	[Fact]
	public void ADestructorDespawnsAParticleOutsideItsBoundsAfterItsTimeWithSplashesAtIt()
	{
		FluidDestructor destructor = null;
		Load(Vector3.zero, Vector3.zero, 1, () => destructor = new GameObject("Destructor").AddComponent<FluidDestructor>());
		destructor.transform.position = new Vector3(-3, 0, 0);
		ParticleSystem splash = destructor.splashParticleSystem = new GameObject("Splash").AddComponent<ParticleSystem>();
		destructor.splashEmissionCount = 5;
		destructor.splashEmissionEllipsoid = Vector3.one * 0.2f;
		emitter.emit = false;
		emitter.EmitOne(new Vector3(2, 0, 0), Vector3.zero);
		Engine.Run(0.05f);
		Assert.Equal(1, fluid.activeParticleCount);

		Engine.Run(0.1f);
		Assert.Equal(0, fluid.activeParticleCount);
		Assert.Equal(0, emitter.particleCount);
		Assert.NotEmpty(splash.emitted);
		foreach (Vector3 at in splash.emitted) Assert.True((at - new Vector3(2, 0, 0)).magnitude < 0.5f, "splash " + at);

		// Detached, it leaves the fluid alone, also once enabled again.
		destructor.fluid = null;
		destructor.enabled = false;
		destructor.enabled = true;
		emitter.EmitOne(new Vector3(2, 0, 0), Vector3.zero);
		Engine.Run(0.2f);
		Assert.Equal(1, fluid.activeParticleCount);
	}

	class Hits : List<int>, IFluidTreeQueryCallback
	{
		public bool FluidTreeQueryCallback(int particleProxyID) { Add(particleProxyID); return true; }
	}

	[Fact]
	public void BroadPhaseQueriesFindTheNearestPointsAndCells()
	{
		var points = new Vector3[] { new Vector3(5, 0, 0), new Vector3(1, 0.2f, 0), new Vector3(3, 0, 0), new Vector3(0, 0, 0), new Vector3(4, 0.1f, 0), new Vector3(2, 0, 0) };
		KdTree tree = KdTree.MakeFromPoints(3, points);
		Assert.Equal(new int[] { 3, 1, 5 }, tree.FindNearest(new Vector3(0.2f, 0, 0), 3));
		Assert.Equal(new int[] { 0, 4, 2, 5 }, tree.FindNearest(new Vector3(6, 0, 0), 4));
		// Within a limit: only what lies inside it, and -1 for a point with nothing near.
		Assert.Equal(new int[] { 3, 1, -1 }, tree.FindNearest(new Vector3(0.2f, 0, 0), 3, 1.5f));
		Assert.Equal(-1, tree.FindNearest(new Vector3(0, 9, 0), 1f));
		Assert.Equal(2, tree.FindNearest(new Vector3(3.1f, 0, 0)));

		// Below the grid's corner is its first cell, not its last.
		var grid = new IndexGrid<int>(Vector3.zero, 1, 10, 10, 1, 4, false);
		Vector3 below = new Vector3(-1.5f, 0.5f, 0), first = new Vector3(0.5f, 0.5f, 0);
		Assert.Equal(grid.GetIndex(ref first), grid.GetIndex(ref below));

		// Removing a proxy renumbers the later ones, in the grid too.
		Load(Vector3.zero, Vector3.zero, 3);
		Engine.Frame();
		var broadPhase = new FluidIndexGrid(fluid);
		foreach (float x in new float[] { 0, 5, 10 })
		{
			var at = new Vector3(x, 0, 0);
			broadPhase.AddProxy(ref at);
		}
		broadPhase.RemoveProxy(0);
		var hits = new Hits();
		var there = new Vector3(10, 0, 0);
		broadPhase.Query(hits, ref there, 1);
		Assert.Equal(new int[] { 1 }, hits);
	}

	[Fact]
	public void TheSolverKeepsNeighboursCurrentAndVelocitiesPointingOn()
	{
		// The viscosity kernel's gradient is its weight's slope.
		var kernel = new ViscosityKernel(1f);
		Vector3 near = new Vector3(0.495f, 0, 0), far = new Vector3(0.505f, 0, 0), at = new Vector3(0.5f, 0, 0);
		float slope = (kernel.Calculate(ref far) - kernel.Calculate(ref near)) / 0.01f;
		Assert.True(Mathf.Abs(slope - kernel.CalculateGradient(ref at).x) < 0.05f, slope + " vs " + kernel.CalculateGradient(ref at).x);

		// Without a broad phase, a neighbour that has gone away is dropped.
		Load(Vector3.zero, Vector3.zero, 2);
		emitter.emit = false;
		fluid._broadPhase = null;
		emitter.EmitOne(new Vector3(0, 0, 0), Vector3.zero);
		emitter.EmitOne(new Vector3(0.3f, 0, 0), Vector3.zero);
		Engine.Frame();
		Assert.Contains(1, fluid._particles[0]._neighbors);
		FluidParticle gone = fluid._particles[1];
		gone._position = new Vector3(5, 0, 0);
		fluid._particles[1] = gone;
		Engine.Frame();
		Assert.DoesNotContain(1, fluid._particles[0]._neighbors);

		// Far above the limit, a dampen of 0.5 keeps half the excess speed, in its direction.
		Load(Vector3.zero, Vector3.zero, 1);
		emitter.emit = false;
		Build.Set(fluid, "m_VelocityDampen", 0.5f);
		emitter.EmitOne(Vector3.zero, new Vector3(30000, 0, 0));
		Engine.Frame();
		Assert.True(Particles()[0].position.x > 2 * fluid.velocityLimit, "x " + Particles()[0].position.x);
	}

	[Fact]
	public void EmittersStepFlatBoxesAndStopWhenDetachedOrHidden()
	{
		// A flat cube emitter's uniform points still step over the box.
		FluidCubeEmitter cube = null;
		Load(Vector3.zero, Vector3.zero, 1, () => cube = new GameObject("Cube").AddComponent<FluidCubeEmitter>());
		cube.emit = false;
		cube.dimensions = new Vector3(0, 1, 1);
		cube.uniform = true;
		cube.spacing = 0.25f;
		for (int i = 0; i < 3; i++) cube.EmitOne();
		Assert.Equal(3, cube.particles.Select(p => p.position).Distinct().Count());

		// Taken off its fluid, it is disabled and emits nothing.
		cube.fluid = null;
		Assert.False(cube.enabled);
		cube.EmitOne();
		cube.EmitOne(Vector3.zero, Vector3.zero);
		Assert.Equal(0, fluid.activeParticleCount);

		// A hidden parent stops the emission.
		Load(Vector3.zero, new Vector3(600, 0, 0), 5);
		var holder = new GameObject("Holder");
		holder.transform.parent = fluid.transform;
		emitter.transform.parent = holder.transform;
		holder.SetActive(false);
		Engine.Run(0.5f);
		Assert.Equal(0, fluid.activeParticleCount);

		// Editor optimization divides a batch, but not to nothing.
		Load(Vector3.zero, new Vector3(600, 0, 0), 8);
		fluid._editorOptimization = true;
		fluid._editorDownsample = 4;
		emitter.emission = 3;
		Engine.Run(0.5f);
		Assert.Equal(2, emitter.particleCount);
	}

	[Fact]
	public void AttractorsPauseLifeOnlyWhileTheyHoldAParticleAndSpreadTheirPoints()
	{
		FluidCubeAttractor attractor = null;
		Load(Vector3.zero, Vector3.zero, 2, () => attractor = new GameObject("Attractor").AddComponent<FluidCubeAttractor>());
		emitter.emit = false;
		emitter.particleLife = 0.3f;
		emitter.EmitOne(new Vector3(0, 0, 0), Vector3.zero);
		emitter.EmitOne(new Vector3(0.4f, 0, 0), Vector3.zero);
		Engine.Run(0.5f);
		Assert.Equal(2, fluid.activeParticleCount);
		attractor.transform.position = new Vector3(100, 0, 0);
		Engine.Run(0.5f);
		Assert.Equal(0, fluid.activeParticleCount);

		// Detached, it stays so when enabled again.
		attractor.fluid = null;
		attractor.enabled = false;
		attractor.enabled = true;
		attractor.transform.position = Vector3.zero;
		emitter.EmitOne(new Vector3(0, 0, 0), Vector3.zero);
		Engine.Run(0.1f);
		Assert.Equal(0, attractor.particleCount);

		// A flat box's uniform points still step over it.
		attractor.maxParticles = 3;
		attractor.dimensions = new Vector3(0, 1, 1);
		attractor.spacing = 0.25f;
		attractor.uniform = true;
		var table = (Vector3[])typeof(FluidAttractor).GetField("_pointTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(attractor);
		Assert.Equal(3, table.Distinct().Count());

		// The voxel table holds the mesh only, whatever other colliders lie where it is built.
		var voxel = new GameObject("Voxel").AddComponent<FluidVoxelAttractor>();
		voxel.transform.position = new Vector3(5, 0, 0);
		voxel.sharedMesh = Build.CubeMesh(1);
		voxel.voxelSize = 0.25f;
		voxel.maxParticles = 1000;
		int alone = voxel.GetVoxelCount();
		new GameObject("Ball").AddComponent<SphereCollider>().radius = 0.3f;
		voxel.ResetPointTable();
		Assert.Equal(alone, voxel.GetVoxelCount());
	}
}
