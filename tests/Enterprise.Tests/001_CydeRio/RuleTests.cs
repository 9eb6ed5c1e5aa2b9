using System;
using System.Data;
using CydeRio.Utilities;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.KMSUnit;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    public class RuleTests
    {
        [Fact]
        public void FaceMatchServerSettingsAreCheckedAgainstTheNodeTable()
        {
            DataTable nodes = new DataTable();
            nodes.Columns.Add("IPA", typeof(string));
            nodes.Columns.Add("AliveID", typeof(long));
            nodes.Columns.Add("NodeType", typeof(Int16));
            nodes.Columns.Add("NodeTypeNo", typeof(Int16));
            nodes.Rows.Add("10.0.0.2", 5L, (Int16)1, (Int16)2);
            ServerCheck sc = ServerCheck.Instance;

            Assert.Equal(ServerCheck.SVCHK_OK, sc.faceMatchServerErrorCheck(nodes, "10.0.0.2", "10.0.0.1", "AA", "10.0.0.1", "AA", "5", "2", "10.0.0.2", "BB"));
            Assert.Equal(ServerCheck.SVCHK_BRKMACERR + ServerCheck.SVCHK_FMIDERR + ServerCheck.SVCHK_NODENOERR,
                sc.faceMatchServerErrorCheck(nodes, "10.0.0.2", "10.0.0.1", "AA", "10.0.0.1", "CC", "6", "3", "10.0.0.2", "BB"));
            Assert.Equal(ServerCheck.SVCHK_FMIPERR, sc.faceMatchServerErrorCheck(nodes, "10.0.0.9", "10.0.0.1", "AA", "10.0.0.1", "AA", "5", "2", "10.0.0.8", "BB"));

            Assert.Equal(ServerCheck.SVCHK_OK, sc.cameraFaceServerErrorCheck("10.0.0.2", "10.0.0.3", "10.0.0.2"));
            Assert.Equal(ServerCheck.SVCHK_ERR, sc.cameraFaceServerErrorCheck("10.0.0.2", "10.0.0.3", "10.0.0.4"));
        }

        [Fact]
        public void NodeErrorTableIsSetUpInTheCallersTable()
        {
            DataTable errors = new DataTable();
            DtNodeErrorTable.Instance.nodeErrorTableRegist(errors);
            long errType = -1;

            Assert.True(DtNodeErrorTable.Instance.nodeErrorTableAdd(errors, 5L, 1L));
            Assert.True(DtNodeErrorTable.Instance.nodeErrorCheck(errors, 5L, ref errType));
            Assert.Equal(1L, errType);
        }

        [Fact]
        public void AddressAndCharacterChecks()
        {
            Assert.True(Utility.Instance.ipV4AddressSameCheck("192.168.0.10", "192.168.0.10"));
            Assert.False(Utility.Instance.ipV4AddressSameCheck("192.168.0.10", "192.168.0.11"));
            Assert.False(Utility.Instance.ipV4AddressSameCheck("192.168.0.10", "host"));
            Assert.Equal("123", Utility.Instance.charCheck10("12a3"));
            Assert.Null(Utility.Instance.charCheck10("abc"));
            Assert.Equal("192168.0.1", Utility.Instance.charCheckIp("192,168.0.1x"));
            Assert.Equal("001A2B3C4D5E", Utility.Instance.charCheck16("00-1a-2B-3c-4D-5e"));
        }

        [Fact]
        public void PasswordNeedsLengthAllowedCharactersAndThreeKinds()
        {
            PasswordRule rule = new PasswordRule();
            Assert.Equal(PasswordRule.CheckResult.OK, rule.PasswordRuleCheck("abc123!@"));
            Assert.Equal(PasswordRule.CheckResult.PwdLengthError, rule.PasswordRuleCheck("ab1!"));
            Assert.Equal(PasswordRule.CheckResult.PwdUseWordError, rule.PasswordRuleCheck("abc123!@ "));
            Assert.Equal(PasswordRule.CheckResult.PwdWordKindError, rule.PasswordRuleCheck("abc12345"));
        }
    }
}
