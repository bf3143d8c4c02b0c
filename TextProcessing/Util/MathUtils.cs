using System.Linq;

namespace TellaRix.Util
{
    public class MathUtils
    {
        /// <summary>
        /// Вычисление моды (среднего из группы, количество к-р которых умещается в %, по умолчанию 10% от сэмпла).
        /// </summary>
        /// <param name="list">Талица данных с кол-вом точек от минимума до максимума.</param>
        /// <param name="percentToAverage">Процент от кол-ва данных, вкторым или попавшим в порог нужно усреднять (для вычисления моды).</param>
        public static double Mode(int[] list, int percentToAverage = 10)
        {
            // Equal counts keep their first-appearance order, since the sort is stable.
            var groupsByFrequency = list.GroupBy(val => val).OrderByDescending(gp => gp.Count()).ToList();

            // Integer division: 25 values at 10% give 2.
            var valuesToAverage = list.Length * percentToAverage / 100;
            var valuesTaken = 0;
            int sum = 0;
            int count = 0;

            foreach (var group in groupsByFrequency)
            {
                // The count check takes at least one group even when valuesToAverage is 0.
                if (count > 0 && valuesTaken >= valuesToAverage)
                    break;
                else
                {
                    sum += group.Key;
                    count++;
                    valuesTaken += group.Count();
                }
            }
            if (count == 0)
                return 0;
            // This is an unweighted mean of the keys taken. An empty list gives 0.
            return (double)sum / count;
        }
    }
}
