using UnityEngine;
using UnityEngine.UI;

using Melsatra;
using TTB.Managers;
using TTB.Services;
using TTB.Core;
using TTB.Objects;
using TTB.Views;
using TTB.Data;
using DG.Tweening;

using GoogleSheet.Core;

/// <summary>
/// BaseView subclass that adds no members of its own.
/// </summary>
public class PlayerInvestmentConfigTester : BaseView
{
}
