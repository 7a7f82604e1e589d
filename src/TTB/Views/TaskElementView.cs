using System;
using System.Linq;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// One task row of the quest panel: the task text, its progress, and a go button that jumps
    /// to where the task is done. Rows are pooled by the panel, so ResetElement empties one.
    /// </summary>
    public class TaskElementView : BaseElementView
    {
        public Text TextTaskDescription;
        public Text TextProgress;
        public Image ImageProgressBar;
        public GameObject FinishedMark;
        public GameObject BtnGo;

        private UserTask UserTask { get; set; }

        private Action<UserTask> _goShortCut;

        /// <summary>
        /// goShortCut is called with the task when the go button is pressed.
        /// </summary>
        public void Init(UserTask userTask, Action<UserTask> goShortCut)
        {
            UserTask = userTask;
            _goShortCut = goShortCut;
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (UserTask == null)
            {
                return;
            }

            // The key is "Task" and the task's name, e.g. "TaskHireNewTrader"; [ID] is the name of
            // what the task is about and [AMOUNT] the amount to reach.
            TextTaskDescription.text = UserService.GetTranslatedNewMessage("Task" + (TaskId)UserTask.TaskId)
                .Replace("[ID]", GetTypeName())
                .Replace("[AMOUNT]", AmountText(UserTask.FinalReachAmount));

            var finished = UserTask.TaskState == TaskState.Finished;
            var reach = UserTask.FinalReachAmount;
            var progress = finished || reach <= 0 ? 1f : Mathf.Clamp((float)(UserTask.TotalAmount / reach), 0f, 1f);
            TextProgress.text = string.Format("{0}/{1}", AmountText(finished ? reach : Math.Min(UserTask.TotalAmount, reach)), AmountText(reach));
            ImageProgressBar.fillAmount = progress;
            FinishedMark.SetActive(finished);
            BtnGo.SetActive(!finished);
        }

        /// <summary>
        /// Ratios (profit tasks) keep one decimal; larger amounts are shortened.
        /// </summary>
        private static string AmountText(double amount)
        {
            return amount < 1000 ? Converters.FloatText((float)amount) : Converters.ShortenNumberText((long)amount);
        }

        /// <summary>
        /// The translated name of the trader, investor, decoration, investment or index company
        /// that TypeId1 names; empty for tasks about no particular one.
        /// </summary>
        private string GetTypeName()
        {
            string key = null;
            switch ((TaskId)UserTask.TaskId)
            {
                case TaskId.UpgradeTrader:
                case TaskId.UpgradeMaxTrader:
                case TaskId.ProfitTraderInvestment:
                    var trader = UserService.GetTrader(UserTask.TypeId1);
                    key = trader != null ? trader.Name : null;
                    break;
                case TaskId.GetInvestor:
                case TaskId.GetInvestorPlayerSkill:
                    var investor = UserService.GetInvestor(UserTask.TypeId1);
                    key = investor != null ? investor.InvestorNameKey : null;
                    break;
                case TaskId.HaveDecoration:
                    var decoration = UserService.GetDecoration(UserTask.TypeId1);
                    key = decoration != null ? decoration.Name : null;
                    break;
                case TaskId.BuyPlayerInvestment:
                case TaskId.SellPlayerInvestment:
                case TaskId.UnlockPlayerInvestment:
                    var investment = UserService.GetPlayerInvestment(UserTask.TypeId1);
                    key = investment != null ? investment.InvestmentName : null;
                    break;
                case TaskId.UnlockIndexCompany:
                case TaskId.ProfitIndexTrading:
                    var company = UserService.IndexCompanyList.FirstOrDefault(x => x.IndexCompanyId == UserTask.TypeId1);
                    key = company != null ? company.CompanyName : null;
                    break;
            }
            return key != null ? UserService.GetTranslatedNewMessage(key) : string.Empty;
        }

        /// <summary>
        /// The panel's short cut closes the panel (with its button sound) and pools this row.
        /// </summary>
        public void OnBtnGoClick()
        {
            if (_goShortCut != null)
            {
                _goShortCut(UserTask);
            }
        }

        /// <summary>
        /// Empties the row before the panel pools it, so a pooled row holds no task or callback.
        /// </summary>
        public void ResetElement()
        {
            UserTask = null;
            _goShortCut = null;
            TextTaskDescription.text = string.Empty;
            TextProgress.text = string.Empty;
            ImageProgressBar.fillAmount = 0f;
        }
    }
}
