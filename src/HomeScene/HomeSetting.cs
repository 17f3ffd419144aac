/*
 * Holds shared constants for the home scene: layer numbers, object tags, ground radius, starting
 * money, fixed penguin and coin counts, product coin values, minute-based time units and pen-name
 * length limits. It carries no instance state, only constants and the layer enum.
 */
using UnityEngine;
using Common;

namespace HomeScene 
{
	public class HomeSetting : MonoBehaviour 
	{
		/// <summary>
		/// Values are Unity layer indices and must match the project's layer settings.
		/// </summary>
		public enum ObjectLayer{
			Default = 0,
			IgnoreRaycast = 2,
			Penguin = 8,
			Meal = 9,
			Furniture = 10,
			DeadPen = 13,
			Attractor = 14,
		}
		public const string TagBottomPlane = "BottomPlane";
		public const string TagField = "Field";
		public const string TagMeal = "Meal";
		public const string TagPenguin = "Penguin";
		public const string TagProduct = "Product";
		public const string TagFurniture = "Furniture";
		public const string TagObjectGather = "ObjectGather";

		// 家の地面の半径（地面の大きさとは違う）
		public const float RadiusGround = 19.0f;
		public const int FirstNormalMoney = 20;
		public const int FirstRareMoney = 0;

		// 常に生息してる数
		public const int FixPenCount = 5;
		// 常にゴルコをあげる数
		public const int FixNormalCoinCount = 20;

		// 生産物を得る値段
		public const int ProductCoin_Blue = 3;
		public const int ProductCoin_Red = 4;
		public const int ProductCoin_Purple = 5;
		public const int ProductCoin_Yellow = 6;

		// 固定でもらえる値段
		public const int FixedProductCoin_Blue = 1;
		public const int FixedProductCoin_Red = 2;
		public const int FixedProductCoin_Purple = 2;
		public const int FixedProductCoin_Yellow = 3;
	
		// 生産物の小さい個体を出す確率
		public const int SmallProduct_Rate = 3;

		public const int FixNormalCoinMealCost = 50;

		public const int Min15 = 15;
		public const int Min30 = 30;
		public const int Min60 = 60;
		/// <summary>
		/// 60 times 24 gives 1440 minutes.
		/// </summary>
		public const int MinADay = Min60 * 24;
		public const int HourADay = 24;
		public const int Day7 = 7;

		public const float SecsPerMin = 60.0f;

		public const float PenFormCheckInterval = 3.0f;

		public const int PenNameLimit     = 6;
		public const int PenNameLimitEn = 10;
	}

}
