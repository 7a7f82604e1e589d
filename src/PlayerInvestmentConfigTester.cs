/*
 * An empty BaseView subclass that adds no members or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

using Melsatra;
using TTB.Managers;
using TTB.Services;
using TTB.Views;
using DG.Tweening;


public class PlayerInvestmentConfigTester : BaseView
{
}
