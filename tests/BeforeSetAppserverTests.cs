/*
 * Checks that a KBpGrpre call made before Set_Appserver fails as a COMException, with no server
 * involved.
 */
namespace KBpGrpreBD.Tests
{
    using System.Runtime.InteropServices;
    using Xunit;

    public class BeforeSetAppserverTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsCOMException()
        {
            var kb = new KBpGrpre();
            Assert.Throws<COMException>(() => kb.Generic(new object[] { "a" }, out _));
        }
    }
}
