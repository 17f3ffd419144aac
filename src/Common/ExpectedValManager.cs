/*
 * Decides reward draws for two tiers with a saved, growing chance per tier. Each call loads the
 * tier's value and adds a step if the value is still below its floor, without rolling. At or above
 * the floor it rolls once: a win resets the value to 0, a loss adds the step. Tier A starts at
 * 0.4, fails once, then rolls at 0.5, 0.6 and so on. Tier S starts at 0 and only accumulates in
 * steps of 0.078 until it reaches 0.78.
 */
using UnityEngine;

namespace Common
{
    public class ExpectedValManager
    {
        private static ExpectedValManager instance;

        private const float footCutValA = 0.5f;
        private const float footCutValS = 0.78f;
        private const float addValA = 0.1f;
        private const float addValS = 0.078f;
        private const float defaultValA = 0.4f;
        private const float defaultValS = 0f;

        public static ExpectedValManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExpectedValManager();
                }
                return instance;
            }
        }

        public bool IsDecideGetA()
        {
            return this.isDecide(SaveKeyDefine.KEY_REWARD_A_EXPECTED_VAL, footCutValA, addValA, defaultValA);
        }
        public bool IsDecideGetS()
        {
            return this.isDecide(SaveKeyDefine.KEY_REWARD_S_EXPECTED_VAL, footCutValS, addValS, defaultValS);
        }

        private bool isDecide(string key, float footCutVal, float addVal, float defaultVal)
        {
            var smgr = CommonBratalia.SaveManager.Instance;
            var expectVal = smgr.LoadFloat(key, defaultVal);
            Debug.Log("蓄積期待値(" + key + ") :" + expectVal);
            if (expectVal < footCutVal)
            {
                expectVal += addVal;
                smgr.SaveFloat(key, expectVal);
                return false;
            }

            // A stored value of 0.6 wins when the roll lands at or below 0.6.
            if (CommonBratalia.RandomManager.Instance.FloatRandomRange(0f, 1f) <= expectVal)
            {
                // 当選
                expectVal = 0;
                smgr.SaveFloat(key, expectVal);
                return true;
            }
            else
            {
                expectVal += addVal;
                smgr.SaveFloat(key, expectVal);
                return false;
            }
        }
    }
}
