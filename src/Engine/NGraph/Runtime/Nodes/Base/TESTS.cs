/*
 * Sample types marked with NSubject whose members are marked NProperty and NMethod. They cover
 * instance and static properties, methods with and without return values, same-name overloads with
 * different parameter lists, enum parameters and returns, a struct, and an abstract class with
 * several concrete subclasses. Most methods only write a rich-text message to the Unity console
 * and return a constant, so their results are predictable.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    /// <summary>
    /// All four properties are public whatever their names say; the instance ones return 15 on each
    /// read, and the static ones are get-only and start at 12.
    /// </summary>
    [NSubject]
    public class TestClass
    {
        [NProperty]
        public int PrivateTestClassIntPrpt => 15;

        [NProperty]
        public int PublicTestClassIntPrpt => 15;

        [NProperty]
        public static int SPrivateTestClassIntPrpt { get; } = 12;

        [NProperty]
        public static int SPublicTestClassIntPrpt { get; } = 12;
        
        [NMethod]
        public bool TestClassMethodC()
        {
            Debug.Log("<color=white>TestClassMethodC</color>");
            return false;
        }
        
        [NMethod]
        public bool TestClassMethod()
        {
            Debug.Log("<color=white>TestClassMethod</color>");
            return false;
        }
        
        [NMethod]
        public bool TestClassMethodB()
        {
            Debug.Log("<color=white>TestClassMethodB</color>");
            return false;
        }
        
        /// <summary>
        /// Returns the fixed value TestABEnum.BA, giving an enum-typed result.
        /// </summary>
        [NMethod]
        public TestABEnum TestClassMethodD()
        {
            Debug.Log("<color=white>TestClassMethodB</color>");
            return TestABEnum.BA;
        }
        
        /// <summary>
        /// Returns WeaponType.PISTOL without logging.
        /// </summary>
        [NMethod]
        public WeaponType TestClassMethodE()
        {
            return WeaponType.PISTOL;
        }
        
        /// <summary>
        /// Four instance overloads share the name TestClassMethodF, taking no arguments, (float,
        /// string, float), (float, string, float, float) or (int, int). Each logs its arguments in
        /// angle brackets, so (2, 3) logs &lt;2&gt; &lt;3&gt;.
        /// </summary>
        [NMethod]
        public void TestClassMethodF()
        {
            Debug.Log("<color=white>TestClassMethodF</color>");
        }
        
        [NMethod]
        public void TestClassMethodF(float a, string b, float c)
        {
            Debug.Log($"<color=white>TestClassMethodF</color> <{a}> <{b}> <{c}>");
        }
        
        [NMethod]
        public void TestClassMethodF(float a, string b, float c, float d)
        {
            Debug.Log($"<color=white>TestClassMethodF</color> <{a}> <{b}> <{c}> <{d}>");
        }
        
        [NMethod]
        public void TestClassMethodF(int a, int b)
        {
            Debug.Log($"<color=white>TestClassMethodF</color> <{a}> <{b}>");
        }

        [NMethod]
        public static void STestClassMethodF(int a, int b)
        {
            Debug.Log($"<color=white>STATIC_TestClassMethodF</color> <{a}> <{b}>");
        }

        /// <summary>
        /// These two static overloads differ only in the enum type of their single parameter.
        /// </summary>
        [NMethod]
        public static void STestClassMethodF(TestEnum a)
        {
            Debug.Log($"<color=white>STATIC_TestClassMethodF</color> TestEnum <{a}>");
        }

        [NMethod]
        public static void STestClassMethodF(TestBEnum a)
        {
            Debug.Log($"<color=white>STATIC_TestClassMethodF</color> TestBEnum <{a}>");
        }
        
        [NMethod]
        public static bool TestClassMethodS()
        {
            Debug.Log("<color=white>TestClassMethodS</color>");
            return false;
        }
    }

    /// <summary>
    /// Struct counterpart of TestClass: the instance properties return 25, the static ones start at
    /// 35, and it repeats the (int, int) overload as both a static and an instance method.
    /// </summary>
    [NSubject]
    public struct TestStruct1
    {
        [NProperty]
        public int PrivateTestStructIntPrpt => 25;

        [NProperty]
        public int PublicTestStructIntPrpt => 25;

        [NProperty]
        public static int SPrivateTestStructIntPrpt { get; } = 35;

        [NProperty]
        public static int SPublicTestStructIntPrpt { get; } = 35;
        
        [NMethod]
        public bool TestStructMethodC()
        {
            Debug.Log("<color=white>TestStructMethodC</color>");
            return false;
        }
        
        [NMethod]
        public bool TestStructMethod()
        {
            Debug.Log("<color=white>TestStructMethod</color>");
            return false;
        }
        
        [NMethod]
        public bool TestStructMethodB()
        {
            Debug.Log("<color=white>TestStructMethodB</color>");
            return false;
        }

        [NMethod]
        public static bool TestStructMethodS()
        {
            Debug.Log("<color=white>TestStructMethodB</color>");
            return false;
        }
        
        [NMethod]
        public static void STestClassMethodF(int a, int b)
        {
            Debug.Log($"<color=white>STATIC_TestClassMethodF</color> <{a}> <{b}>");
        }
        
        [NMethod]
        public void TestClassMethodF(int a, int b)
        {
            Debug.Log($"<color=white>TestClassMethodF</color> <{a}> <{b}>");
        }
    }

    /// <summary>
    /// Both properties are get-only auto-properties and no constructor assigns them, so they read 0
    /// on every subclass shown.
    /// </summary>
    [NSubject]
    public abstract class TestAbs
    {
        [NMethod]
        public abstract void TestMethod();

        [NProperty]
        public float TestProperty { get; }

        [NProperty]
        public float TestNotAbsProperty { get; }
    }

    /// <summary>
    /// Unlike TestAbs, this abstract class has no abstract members and its property has a setter.
    /// </summary>
    [NSubject]
    public abstract class TestNonAbstract
    {
        [NProperty]
        public float TestProperty { get; set; }
    }

    public class TestNonAbstractImplA : TestNonAbstract
    {
    }

    /// <summary>
    /// Each of the four subclasses overrides TestMethod with an empty body.
    /// </summary>
    public class TestAbsImplA : TestAbs
    {
        public override void TestMethod()
        {
        }
    }

    public class TestAbsImplB : TestAbs
    {
        public override void TestMethod()
        {
        }
    }

    public class TestAbsImplC : TestAbs
    {
        public override void TestMethod()
        {
        }
    }

    public class TestAbsImplD : TestAbs
    {
        public override void TestMethod()
        {
        }
    }
}
