/*
 * Thin wrappers over LogHelper. WriteException first writes locally, then, when isSubmit is true,
 * submits the title, the parameter and the exception text to the server at level 3.
 */
using Hyg.Common.OtherTools;
using System;

namespace SimpleRobot.Model
{
    /// <summary>
    /// 机器人日志：写入本地日志，需要时同时提交到服务端
    /// </summary>
    public class LogHelper_Robot
    {
        public static void WriteException(string title, Exception ex, string param, bool isSubmit)
        {
            LogHelper.WriteException(title, ex, param);
            if (isSubmit)
                RequstDataOperate.SubmitLogInfo(3, title + " " + param + " " + ex);
        }

        public static void WriteLog(string title, string text)
        {
            LogHelper.WriteLog(title, text);
        }

        public static void WriteDebugLog(string title, string text)
        {
            LogHelper.WriteDebugLog(title, text);
        }
    }
}
