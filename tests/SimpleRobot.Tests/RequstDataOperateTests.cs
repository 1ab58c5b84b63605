/*
 * Drives RequstDataOperate's calls against the local service. Every test starts from a fresh login
 * in the constructor. Tests check both what comes back and, through TestService.LastReceived,
 * which form fields reached the service. Covered areas are login and session state in CommonCache,
 * collect group listing and paged logs, a scrolling form that asks for more pages, send relation
 * edits, item code parsing and link conversion, statistics, response decoding and logout.
 */
using Hyg.Common.OtherTools;
using Hyg.Common.OtherTools.Toast;
using SimpleRobot.Model;
using SimpleRobot.Model.ApiDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SimpleRobot.Tests
{
    public class RequstDataOperateTests
    {
        public RequstDataOperateTests()
        {
            // Logging in per test restores the session, so LoginOut_EndsTheSession leaves no test
            // after it without a token.
            TestService.Login();
        }

        [Fact]
        public void UserLogin_KeepsTheSession_AndRefusesWrongPasswordOrUnknownSoftware()
        {
            Assert.Equal("demo", CommonCache.userInfo.username);
            Assert.False(string.IsNullOrEmpty(CommonCache.userInfo.token));
            // A successful login also stores the user name in the config ini.
            Assert.Equal("demo", IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "UserName"));

            Assert.False(RequstDataOperate.UserLogin("demo", "wrong"));

            // An xid the service does not know makes login fail even with the right password. It
            // is put back in finally because every later login depends on soft_demo_xid.
            CommonCache.softInfoEntity.xid = "unknown";
            try
            {
                Assert.False(RequstDataOperate.UserLogin("demo", "demo123"));
            }
            finally
            {
                CommonCache.softInfoEntity.xid = "soft_demo_xid";
            }
        }

        [Fact]
        public void GetCollectQun_ListsOfficialThenOwn_AndRemembersTheDefault()
        {
            List<CollectQunEntity> qunList = RequstDataOperate.GetCollectQun();

            // Official groups, marked isguanfang 1, come before own groups, and the first official
            // group id is kept as the default.
            Assert.Equal(new[] { 1, 1, 0, 0 }, qunList.Select(t => t.isguanfang));
            Assert.Equal("col_10001", CommonCache.Guan_Default_Collect_QunID);
        }

        [Fact]
        public void GetCollectLog_PagesNewestFirst()
        {
            // The service holds 45 records, so page size 30 yields 30 and then 15. The ordering
            // checks cover order within a page and across the page boundary.
            var first = RequstDataOperate.GetCollectLog(1, 30, "col_10001", 1);
            var second = RequstDataOperate.GetCollectLog(2, 30, "col_10001", 1);

            Assert.Equal(30, first.Count);
            Assert.Equal(15, second.Count);
            Assert.Equal(first.OrderByDescending(t => t.createtime), first);
            Assert.True(first.Last().createtime > second.First().createtime);
            // At least one record of message_type 2 must carry content that begins with the
            // service URL.
            Assert.Contains(first, t => t.message_type == 2 && t.message_content.StartsWith(CommonCache.OperateUrl));
        }

        [Fact]
        public void LookCollectRecord_WheelAsksOlderPagesOf30_AlsoAfterAnEmptyPage()
        {
            // Under Mono a picture's load holds its connection to the service until the form's
            // thread takes the picture, and this thread runs no message loop.
            System.Net.ServicePointManager.FindServicePoint(new Uri(CommonCache.OperateUrl)).ConnectionLimit = 100;
            // A toast's own message loop would take the X events that the window's scrolling waits
            // for, so no toast thread runs while the toasts' lock is held.
            lock (typeof(MessageBoxExtend).GetField("locker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            using (var form = new LookCollectRecord(RequstDataOperate.GetCollectQun()[0]))
            {
                // Showing the form creates its handles, so scrolling and wheel events take effect.
                // The first control is used as the scrolling list.
                form.Show();
                Panel panel = (Panel)form.Controls[0];
                // The 45 records fill pages 1 and 2 of 30; page 3 is empty and page 4 is still asked.
                for (int pageno = 2; pageno <= 4; pageno++)
                {
                    // A wheel-up under Mono scrolls one page first, so it ends 60 pixels from the top.
                    panel.VerticalScroll.Value = panel.VerticalScroll.LargeChange + 60;
                    // OnMouseWheel is protected, so it is invoked by reflection. A delta of 120 is
                    // one notch upward.
                    typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120) });

                    // Each wheel near the top must request the next page number. Pages 2, 3 and 4
                    // are asked in turn, all with page size 30.
                    Assert.Equal(pageno.ToString(), TestService.LastReceived("/robot/collect/log", "pageno"));
                    Assert.Equal("30", TestService.LastReceived("/robot/collect/log", "page_size"));
                }
            }
        }

        [Fact]
        public void EditSendQun_AddsThenRemoves_AndGetCollect_SendRelationReadsEveryPage()
        {
            // The fifth argument false adds the relation and true removes it. Removing a relation
            // that is already gone returns false. A page size of 1 must still return the new
            // relation and the full count, so the call has to read past the first page.
            Assert.True(RequstDataOperate.EditSendQun("wxid_robot_a", "10002@chatroom", "2", "col_20001", false, 85));
            var added = RequstDataOperate.GetCollect_SendRelation("wxid_robot_a", 1, 1);
            Assert.Contains(added, t => t.group_id == "10002@chatroom" && t.col_group_id == "col_20001");

            Assert.True(RequstDataOperate.EditSendQun("wxid_robot_a", "10002@chatroom", "2", "col_20001", true, 85));
            Assert.False(RequstDataOperate.EditSendQun("wxid_robot_a", "10002@chatroom", "2", "col_20001", true, 85));
            Assert.Equal(added.Count - 1, RequstDataOperate.GetCollect_SendRelation("wxid_robot_a", 1, 1).Count);
        }

        [Fact]
        public void GetPersonInfo_RefreshesTheSession()
        {
            // Cleared first so the assert proves that GetPersonInfo wrote the nickname, not the
            // earlier login.
            CommonCache.userInfo.nickname = "";

            RequstDataOperate.GetPersonInfo();

            Assert.Equal("演示用户", CommonCache.userInfo.nickname);
        }

        [Fact]
        public void ParseTPwd_FindsTheItemInTheContent_OrRefuses()
        {
            string itemid = "";
            // A code in the text and an item URL both resolve to item ids. Text containing neither
            // returns false. Only the first call passes the optional final argument true.
            Assert.True(RequstDataOperate.ParseTPwd(PlaformType.TaoBao, "快来买 ￥Tb8kQ2aZ￥ 保温杯", ref itemid, true));
            Assert.Equal("612345678901", itemid);
            Assert.True(RequstDataOperate.ParseTPwd(PlaformType.Jd, "耳机 https://item.jd.example/?from=share&sku=100012345678", ref itemid));
            Assert.Equal("100012345678", itemid);

            Assert.False(RequstDataOperate.ParseTPwd(PlaformType.Jd, "没有商品", ref itemid));
        }

        [Fact]
        public void GoodConvertLink_AndSubmitKeyWordInfo_AnswerFromTheProducts()
        {
            CommonResponse convert = RequstDataOperate.GoodConvertLink(PlaformType.Jd, "100012345678");
            // convert.data holds JSON text, which is deserialized to read item_url.
            var converinfo = DataConvertHelper.ToJsonObject<Robot_EventResponseEntity>(convert.data.ToString());
            Assert.Equal("https://u.jd.example/100012345678", converinfo.result["item_url"]);

            CommonResponse keyword = RequstDataOperate.SubmitKeyWordInfo("保温杯");
            // The keyword search is expected to return a list of two products.
            Assert.Equal(2, ((Newtonsoft.Json.Linq.JObject)keyword.data)["list"].Count());
        }

        [Fact]
        public void SubmitCalls_ReachTheServiceWithTheirArguments()
        {
            // IsEdit is set first so that its reset to false shows UpdateWXGroup ran to
            // completion.
            CommonCache.IsEdit = true;
            RequstDataOperate.UpdateWXGroup("[{\"wxid\":\"10001@chatroom\"}]");
            Assert.False(CommonCache.IsEdit);

            RequstDataOperate.SubmitLogInfo(2, "日志内容");
            // log_info is sent as Base64 of UTF-8 text, so it is decoded before the comparison.
            Assert.Equal("日志内容", Encoding.UTF8.GetString(Convert.FromBase64String(TestService.LastReceived("/robot/log/submit", "log_info"))));

            RequstDataOperate.SubmitSocketBindUserID("client-1");
            Assert.Equal("client-1", TestService.LastReceived("/robot/socket/bind", "client_id"));

            RequstDataOperate.GetSendQunByCollectQunID("col_10002");
            Assert.Equal("col_10002", TestService.LastReceived("/robot/collect/send_group", "collect_group_id"));
        }

        [Fact]
        public void SubmitStatisticInfo_CountsTiedGroupsAndMembers()
        {
            // One tied group of 120 members sits under col_10001, which GetCollectQun lists as
            // official. The expected counts follow: 1 official group, 120 members, 0 own groups.
            ManageCenter.Instance.collectQunList = RequstDataOperate.GetCollectQun();
            ManageCenter.Instance.robot_QunInfoList = new List<Robot_QunInfoEntity> { new Robot_QunInfoEntity { wxid = "10001@chatroom", qunmembercount = 120 } };
            CommonCache.collect_SendRelationEntities = new List<Collect_SendRelationEntity> { new Collect_SendRelationEntity { group_id = "10001@chatroom", col_group_id = "col_10001" } };

            RequstDataOperate.SubmitStatisticInfo();

            Assert.Equal("1", TestService.LastReceived("/robot/statistic/submit", "official_group_count"));
            Assert.Equal("120", TestService.LastReceived("/robot/statistic/submit", "official_member_count"));
            Assert.Equal("0", TestService.LastReceived("/robot/statistic/submit", "own_group_count"));
        }

        [Fact]
        public void ConvertApiData_ReadsPlainAndBase64Data()
        {
            string json = "{\"item_id\":\"1\"}";
            // With encrypt 0, data stays a JSON object. With encrypt 1, data is Base64 of UTF-8
            // JSON and comes back as the decoded string.
            CommonResponse plain = RequstDataOperate.ConvertApiData("{\"code\":1,\"encrypt\":0,\"data\":" + json + "}");
            CommonResponse encrypted = RequstDataOperate.ConvertApiData("{\"code\":1,\"encrypt\":1,\"data\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) + "\"}");

            Assert.Equal("1", DataConvertHelper.ToJsonObject<Dictionary<string, string>>(plain.data.ToString())["item_id"]);
            Assert.Equal(json, encrypted.data.ToString());
        }

        [Fact]
        public void LoginOut_EndsTheSession()
        {
            // After logout, GetCollectQun returns an empty list rather than throwing.
            RequstDataOperate.LoginOut();

            Assert.Empty(RequstDataOperate.GetCollectQun());
        }
    }
}
