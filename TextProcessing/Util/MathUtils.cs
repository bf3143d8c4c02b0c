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
            var ourLifeIsModed = list.GroupBy(val => val).OrderByDescending(gp => gp.Count()).ToList();

            var gren = list.Length * percentToAverage / 100;
            var cont = 0;
            int sum = 0;
            int count = 0;

            foreach (var group in ourLifeIsModed)
            {
                if (count > 0 && cont >= gren)
                    break;
                else
                {
                    sum += group.Key;
                    count++;
                    cont += group.Count();
                }
            }
            if (count == 0)
                return 0;
            return (double)sum / count;
        }
    }
}
