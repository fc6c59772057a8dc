// Stand-in for Unity.Entities.ForEachLambdaJobDescription: Entities.With...().ForEach(lambda).Run(), run inline on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Entities.UniversalDelegates;
using Unity.Jobs;

namespace Unity.Entities
{
    public class ForEachLambdaJobDescription
    {
        readonly SystemBase m_System;
        readonly List<ComponentType> m_All = new List<ComponentType>();
        readonly List<ComponentType> m_Any = new List<ComponentType>();
        readonly List<ComponentType> m_None = new List<ComponentType>();
        readonly List<int> m_Changed = new List<int>();
        readonly List<(int Type, object Value)> m_Shared = new List<(int, object)>();
        EntityQueryOptions m_Options;
        EntityQuery m_StoredQuery;
        bool m_StructuralChanges;
        Action<EntityManager, Entity> m_Body;

        internal ForEachLambdaJobDescription(SystemBase system)
        {
            m_System = system;
        }

        ForEachLambdaJobDescription Add(List<ComponentType> list, params Type[] types)
        {
            list.AddRange(types.Select(t => ComponentType.ReadOnly(t)));
            return this;
        }

        public ForEachLambdaJobDescription WithAll<T>() => Add(m_All, typeof(T));

        public ForEachLambdaJobDescription WithAll<T1, T2>() => Add(m_All, typeof(T1), typeof(T2));

        public ForEachLambdaJobDescription WithAll<T1, T2, T3>() => Add(m_All, typeof(T1), typeof(T2), typeof(T3));

        public ForEachLambdaJobDescription WithAny<T>() => Add(m_Any, typeof(T));

        public ForEachLambdaJobDescription WithAny<T1, T2>() => Add(m_Any, typeof(T1), typeof(T2));

        public ForEachLambdaJobDescription WithAny<T1, T2, T3>() => Add(m_Any, typeof(T1), typeof(T2), typeof(T3));

        public ForEachLambdaJobDescription WithNone<T>() => Add(m_None, typeof(T));

        public ForEachLambdaJobDescription WithNone<T1, T2>() => Add(m_None, typeof(T1), typeof(T2));

        public ForEachLambdaJobDescription WithNone<T1, T2, T3>() => Add(m_None, typeof(T1), typeof(T2), typeof(T3));

        public ForEachLambdaJobDescription WithChangeFilter<T>()
        {
            m_Changed.Add(TypeManager.GetTypeIndex<T>());
            return this;
        }

        public ForEachLambdaJobDescription WithChangeFilter<T1, T2>()
        {
            return WithChangeFilter<T1>().WithChangeFilter<T2>();
        }

        public ForEachLambdaJobDescription WithSharedComponentFilter<T>(T sharedComponent) where T : struct, ISharedComponentData
        {
            m_Shared.Add((TypeManager.GetTypeIndex<T>(), sharedComponent));
            return this;
        }

        public ForEachLambdaJobDescription WithEntityQueryOptions(EntityQueryOptions options)
        {
            m_Options = options;
            return this;
        }

        /// <summary>
        /// The query is made here on the first call if the field is null, and its description is
        /// filled in at the first Run; in Unity the code generator assigns the field when the
        /// system is created.
        /// </summary>
        public ForEachLambdaJobDescription WithStoreEntityQueryInField(ref EntityQuery query)
        {
            query ??= new EntityQuery(m_System.EntityManager.m_Store, m_System, null);
            m_StoredQuery = query;
            return this;
        }

        /// <summary>
        /// Nothing is compiled with Burst in this stub, so this call only returns the description,
        /// while in Unity it keeps the lambda out of Burst compilation.
        /// </summary>
        public ForEachLambdaJobDescription WithoutBurst() => this;

        public ForEachLambdaJobDescription WithStructuralChanges()
        {
            m_StructuralChanges = true;
            return this;
        }

        /// <summary>
        /// The name is ignored here; Unity gives it to the generated job.
        /// </summary>
        public ForEachLambdaJobDescription WithName(string name) => this;

        /// <summary>
        /// The argument is ignored in this stub, while Unity marks the captured container read-only
        /// for its safety checks.
        /// </summary>
        public ForEachLambdaJobDescription WithReadOnly<T>(T capturedVariable) => this;

        /// <summary>
        /// The argument is ignored in this stub, while Unity turns off the safety checks on the
        /// captured container.
        /// </summary>
        public ForEachLambdaJobDescription WithNativeDisableContainerSafetyRestriction<T>(T capturedVariable) => this;

        /// <summary>
        /// The lambda runs inline on the calling thread, through delegates built with reflection,
        /// while Unity runs a job that the code generator builds from the lambda.
        /// </summary>
        public void Run()
        {
            var desc = new EntityQueryDesc { All = m_All.ToArray(), Any = m_Any.ToArray(), None = m_None.ToArray(), Options = m_Options };
            var query = m_StoredQuery;
            if (query == null)
            {
                query = m_System.GetEntityQuery(desc);
            }
            else if (query.m_Descs == null)
            {
                query.m_Descs = new[] { desc };
                m_System.m_Queries.Add(query);
            }
            var manager = m_System.EntityManager;
            var entities = query.Chunks(false).Where(c => query.PassesFilter(c, m_Shared, m_Changed)).SelectMany(c => c.Entities.Take(c.Count)).ToList();
            var refs = m_StructuralChanges ? 0 : 1;
            manager.m_Store.RefIterations += refs;
            try
            {
                foreach (var entity in entities)
                {
                    if (manager.m_Store.Exists(entity) && query.Matches(manager.m_Store.ChunkOf(entity, out _).Archetype))
                    {
                        m_Body(manager, entity);
                    }
                }
            }
            finally
            {
                manager.m_Store.RefIterations -= refs;
            }
        }

        /// <summary>
        /// Runs at once on the calling thread, where Unity queues a job for a worker thread.
        /// </summary>
        public void Schedule()
        {
            Run();
        }

        /// <summary>
        /// The body runs at once, and the handle passed in is returned as it came rather than a
        /// handle for a new job, as Unity would give.
        /// </summary>
        public JobHandle Schedule(JobHandle dependency)
        {
            Run();
            return dependency;
        }

        /// <summary>
        /// Runs inline on one thread, where Unity spreads the chunks over worker threads.
        /// </summary>
        public void ScheduleParallel()
        {
            Run();
        }

        /// <summary>
        /// The body runs at once, and the given handle comes back unchanged in place of a new job's
        /// handle.
        /// </summary>
        public JobHandle ScheduleParallel(JobHandle dependency)
        {
            Run();
            return dependency;
        }

        ForEachLambdaJobDescription Body(Action<EntityManager, Entity> body, params ComponentType?[] parameters)
        {
            m_Body = body;
            m_All.AddRange(parameters.Where(p => p.HasValue).Select(p => p.Value));
            return this;
        }

        delegate ref T RefOf<T>(EntityManager manager, Entity entity, bool write);

        static class Arg<T>
        {
            public static readonly Func<EntityManager, Entity, T> Get;
            static readonly RefOf<T> s_Ref;
            static readonly Type s_Component;

            static Arg()
            {
                var type = typeof(T);
                if (type == typeof(Entity))
                {
                    Get = (Func<EntityManager, Entity, T>)(object)new Func<EntityManager, Entity, Entity>((m, e) => e);
                    return;
                }
                var buffer = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DynamicBuffer<>);
                s_Component = buffer ? type.GetGenericArguments()[0] : type;
                var kind = TypeManager.GetInfo(TypeManager.GetTypeIndex(s_Component)).Kind;
                var getter = buffer ? "GetBuffer" : kind == TypeManager.Kind.Data ? "GetData" : kind == TypeManager.Kind.Shared ? "GetShared" : "GetObject";
                Get = (Func<EntityManager, Entity, T>)Method(getter).CreateDelegate(typeof(Func<EntityManager, Entity, T>));
                if (!buffer && kind == TypeManager.Kind.Data)
                {
                    s_Ref = (RefOf<T>)Method("RefData").CreateDelegate(typeof(RefOf<T>));
                }
            }

            static MethodInfo Method(string name)
            {
                return typeof(ForEachLambdaJobDescription).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(s_Component);
            }

            public static ComponentType? Type(bool write)
            {
                return s_Component == null ? (ComponentType?)null : write ? new ComponentType(s_Component) : ComponentType.ReadOnly(s_Component);
            }

            public static ref T In(ForEachLambdaJobDescription job, EntityManager manager, Entity entity, ref T copy)
            {
                if (s_Ref == null || job.m_StructuralChanges)
                {
                    copy = Get(manager, entity);
                    return ref copy;
                }
                return ref s_Ref(manager, entity, false);
            }

            public static ref T Ref(ForEachLambdaJobDescription job, EntityManager manager, Entity entity, ref T copy, ref T original)
            {
                if (s_Ref == null || job.m_StructuralChanges)
                {
                    copy = original = Get(manager, entity);
                    return ref copy;
                }
                return ref s_Ref(manager, entity, true);
            }

            public static void Back(ForEachLambdaJobDescription job, EntityManager manager, Entity entity, in T copy, in T original)
            {
                if (s_Ref != null && job.m_StructuralChanges && manager.m_Store.Has(entity, TypeManager.GetTypeIndex(s_Component)))
                {
                    ref var stored = ref s_Ref(manager, entity, true);
                    if (!EqualityComparer<T>.Default.Equals(copy, original))
                    {
                        stored = copy;
                    }
                }
            }
        }

        static T GetData<T>(EntityManager manager, Entity entity) where T : struct
        {
            return manager.m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), false);
        }

        static ref T RefData<T>(EntityManager manager, Entity entity, bool write) where T : struct
        {
            return ref manager.m_Store.Ref<T>(entity, TypeManager.GetTypeIndex<T>(), write);
        }

        static DynamicBuffer<T> GetBuffer<T>(EntityManager manager, Entity entity) where T : struct
        {
            return new DynamicBuffer<T>(manager.m_Store.Buffer<T>(entity, true));
        }

        static T GetShared<T>(EntityManager manager, Entity entity) where T : struct
        {
            return manager.m_Store.GetShared<T>(entity);
        }

        static T GetObject<T>(EntityManager manager, Entity entity)
        {
            return (T)manager.m_Store.GetObject(entity, TypeManager.GetTypeIndex<T>());
        }

        public ForEachLambdaJobDescription ForEach<T0>(I<T0> lambda)
        {
            return Body((m, e) => { T0 c0 = default; lambda(in Arg<T0>.In(this, m, e, ref c0)); }, Arg<T0>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0>(R<T0> lambda)
        {
            return Body((m, e) => { T0 c0 = default, o0 = default; lambda(ref Arg<T0>.Ref(this, m, e, ref c0, ref o0)); Arg<T0>.Back(this, m, e, c0, o0); }, Arg<T0>.Type(true));
        }

        public ForEachLambdaJobDescription ForEach<T0>(V<T0> lambda)
        {
            return Body((m, e) => { lambda(Arg<T0>.Get(m, e)); }, Arg<T0>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1>(II<T0, T1> lambda)
        {
            return Body((m, e) => { T0 c0 = default; T1 c1 = default; lambda(in Arg<T0>.In(this, m, e, ref c0), in Arg<T1>.In(this, m, e, ref c1)); }, Arg<T0>.Type(false), Arg<T1>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1>(VI<T0, T1> lambda)
        {
            return Body((m, e) => { T1 c1 = default; lambda(Arg<T0>.Get(m, e), in Arg<T1>.In(this, m, e, ref c1)); }, Arg<T0>.Type(false), Arg<T1>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1>(VR<T0, T1> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1)); Arg<T1>.Back(this, m, e, c1, o1); }, Arg<T0>.Type(false), Arg<T1>.Type(true));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1>(VV<T0, T1> lambda)
        {
            return Body((m, e) => { lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e)); }, Arg<T0>.Type(false), Arg<T1>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(RII<T0, T1, T2> lambda)
        {
            return Body((m, e) => { T0 c0 = default, o0 = default; T1 c1 = default; T2 c2 = default; lambda(ref Arg<T0>.Ref(this, m, e, ref c0, ref o0), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2)); Arg<T0>.Back(this, m, e, c0, o0); }, Arg<T0>.Type(true), Arg<T1>.Type(false), Arg<T2>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(VII<T0, T1, T2> lambda)
        {
            return Body((m, e) => { T1 c1 = default; T2 c2 = default; lambda(Arg<T0>.Get(m, e), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(VRI<T0, T1, T2> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), in Arg<T2>.In(this, m, e, ref c2)); Arg<T1>.Back(this, m, e, c1, o1); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(VRR<T0, T1, T2> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default, o2 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), ref Arg<T2>.Ref(this, m, e, ref c2, ref o2)); Arg<T1>.Back(this, m, e, c1, o1); Arg<T2>.Back(this, m, e, c2, o2); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(true));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2>(VVI<T0, T1, T2> lambda)
        {
            return Body((m, e) => { T2 c2 = default; lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e), in Arg<T2>.In(this, m, e, ref c2)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(RIII<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T0 c0 = default, o0 = default; T1 c1 = default; T2 c2 = default; T3 c3 = default; lambda(ref Arg<T0>.Ref(this, m, e, ref c0, ref o0), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3)); Arg<T0>.Back(this, m, e, c0, o0); }, Arg<T0>.Type(true), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VIII<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T1 c1 = default; T2 c2 = default; T3 c3 = default; lambda(Arg<T0>.Get(m, e), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VRII<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default; T3 c3 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3)); Arg<T1>.Back(this, m, e, c1, o1); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(false), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VRRI<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default, o2 = default; T3 c3 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), ref Arg<T2>.Ref(this, m, e, ref c2, ref o2), in Arg<T3>.In(this, m, e, ref c3)); Arg<T1>.Back(this, m, e, c1, o1); Arg<T2>.Back(this, m, e, c2, o2); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(true), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VVII<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T2 c2 = default; T3 c3 = default; lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VVRI<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { T2 c2 = default, o2 = default; T3 c3 = default; lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e), ref Arg<T2>.Ref(this, m, e, ref c2, ref o2), in Arg<T3>.In(this, m, e, ref c3)); Arg<T2>.Back(this, m, e, c2, o2); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(true), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3>(VVVV<T0, T1, T2, T3> lambda)
        {
            return Body((m, e) => { lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e), Arg<T2>.Get(m, e), Arg<T3>.Get(m, e)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4>(VIIII<T0, T1, T2, T3, T4> lambda)
        {
            return Body((m, e) => { T1 c1 = default; T2 c2 = default; T3 c3 = default; T4 c4 = default; lambda(Arg<T0>.Get(m, e), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3), in Arg<T4>.In(this, m, e, ref c4)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false), Arg<T4>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4>(VRIII<T0, T1, T2, T3, T4> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default; T3 c3 = default; T4 c4 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3), in Arg<T4>.In(this, m, e, ref c4)); Arg<T1>.Back(this, m, e, c1, o1); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(false), Arg<T3>.Type(false), Arg<T4>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4>(VRRRI<T0, T1, T2, T3, T4> lambda)
        {
            return Body((m, e) => { T1 c1 = default, o1 = default; T2 c2 = default, o2 = default; T3 c3 = default, o3 = default; T4 c4 = default; lambda(Arg<T0>.Get(m, e), ref Arg<T1>.Ref(this, m, e, ref c1, ref o1), ref Arg<T2>.Ref(this, m, e, ref c2, ref o2), ref Arg<T3>.Ref(this, m, e, ref c3, ref o3), in Arg<T4>.In(this, m, e, ref c4)); Arg<T1>.Back(this, m, e, c1, o1); Arg<T2>.Back(this, m, e, c2, o2); Arg<T3>.Back(this, m, e, c3, o3); }, Arg<T0>.Type(false), Arg<T1>.Type(true), Arg<T2>.Type(true), Arg<T3>.Type(true), Arg<T4>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4>(VVIII<T0, T1, T2, T3, T4> lambda)
        {
            return Body((m, e) => { T2 c2 = default; T3 c3 = default; T4 c4 = default; lambda(Arg<T0>.Get(m, e), Arg<T1>.Get(m, e), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3), in Arg<T4>.In(this, m, e, ref c4)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false), Arg<T4>.Type(false));
        }

        public ForEachLambdaJobDescription ForEach<T0, T1, T2, T3, T4, T5>(VIIIII<T0, T1, T2, T3, T4, T5> lambda)
        {
            return Body((m, e) => { T1 c1 = default; T2 c2 = default; T3 c3 = default; T4 c4 = default; T5 c5 = default; lambda(Arg<T0>.Get(m, e), in Arg<T1>.In(this, m, e, ref c1), in Arg<T2>.In(this, m, e, ref c2), in Arg<T3>.In(this, m, e, ref c3), in Arg<T4>.In(this, m, e, ref c4), in Arg<T5>.In(this, m, e, ref c5)); }, Arg<T0>.Type(false), Arg<T1>.Type(false), Arg<T2>.Type(false), Arg<T3>.Type(false), Arg<T4>.Type(false), Arg<T5>.Type(false));
        }
    }
}
