/*
 * Config asset for one sellable product. It holds the product's type and flavors, the machines and
 * machine levels needed to make it, and its make time. It also holds the gold and materials that
 * unlock it, its sale price and tip, and the materials given for making it again. Three paired
 * flavor settings follow, with the prefab names for the cup, sugar, mix, temperature and packing
 * stages.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class CommodityData : SerializedScriptableObject
    {
        public int id;                      //ID
        public int type;                    //种类（1刨冰，2牛奶，3冰沙，4冰棍）
        public string name;                 //名称
        public string image;                //资源文件
        public string icon;                 //头像
        public int[] machineRequire;        //制作机械Id
        public int[] machineQuality;        //机械等级需求
        public int makeDuration;            //制作时长
        public int unlockGold;              //解锁需要金币
        /// <summary>
        /// Odin's SerializedScriptableObject base stores these value-tuple fields, which Unity's
        /// own serializer would skip.
        /// </summary>
        public (int, int)[] unlockMaterial; //解锁需要材料（材料Id，数量）
        public int[] flavor;                //可造味型（1草莓，2香草，3柠檬，4樱桃，5西瓜，6抹茶，7巧克力，8芒果，9冻干）
        public int price;                   //售价
        public int tip;                     //小费
        public (int, int)[] repeatReward;   //重复制作奖励（材料Id，数量）
        public (int, int) flavorSugar;      //糖份（Normal， Byte）
        public (int, int) flavorMixed;      //混合（Normal， Byte）
        public (int, int) flavorTemperature;//温度（Normal， Byte）
        public string cupImage;             //杯子预制体
        public string sugarImage;           //糖预制体
        public string mixedImage;           //混合预制体
        public string temperatureImage;     //温度预制体
        public string packingImage;         //包装预制体
    }
}
