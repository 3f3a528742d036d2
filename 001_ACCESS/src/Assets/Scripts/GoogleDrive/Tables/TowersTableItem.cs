using System;
using System.Collections.Generic;

using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Описывает элемент данных с таблицы башен.
    /// </summary>
    public class TowersTableItem : GoogleDocsTableItem
    {
        /// <summary>
        /// Локализованное имя башни на русском.
        /// </summary>
        public String NameRu;

        /// <summary>
        /// Локализованное имя башни на английском.
        /// </summary>
        public String NameEn;

        /// <summary>
        /// Стоимость покупки башни в кредитах.
        /// </summary>
        public Single CostCredits;

        /// <summary>
        /// Скорострельность башни.<para/>
        ///  Совершаемых выстрелов в секунду.
        /// </summary>
        public Single FireRate;

        /// <summary>
        /// Урон, наносимый выстрелом.
        /// </summary>
        public Single Damage;

        /// <summary>
        /// Радиус поражения выстрелом.<para/>
        /// Определяет расстояние от центра снаряда, в пределах которого он поражает цели.
        /// </summary>
        public Single Radius;

        /// <summary>
        /// Наносит ли выстрел дополнительный урон, сосредоточенный в окрестности попаденного снаряда.
        /// </summary>
        public Boolean IsSplash;

        /// <summary>
        /// Урон дополнительного сплеша.
        /// </summary>
        public Single SplashDamage;

        /// <summary>
        /// Радиус поражения сплеша в качестве дополнительного урона, наносимого выстрелом, сосредоточенным в окрестности попаденного снаряда.
        /// </summary>
        public Single SplashRadius;

        /// <summary>
        /// Наносит ли выстрел дополнительный урон, сосредоточенный в окрестности попаденного снаряда в течении определённого времени.
        /// </summary>
        public Boolean IsResidual;

        /// <summary>
        /// Урон остаточного заражения.
        /// </summary>
        public Single ResidualDamage;

        /// <summary>
        /// Время остаточного заражения.
        /// </summary>
        public TimeSpan? ResidualTime;

        /// <summary>
        /// Описание атаки на русском.
        /// </summary>
        public String DescriptionRu;

        /// <summary>
        /// Описание атаки на английском.
        /// </summary>
        public String DescriptionEn;

        /// <summary>
        /// Префаб башни.
        /// </summary>
        public String Prefab;

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="TowersTableItem"/>, 
        /// используя ячейки строки таблицы.
        /// </summary>
        /// <param name="row">Ячейки строки с описанием башни.</param>
        public TowersTableItem(IList<string> row)
        {
            // Column order is fixed: names 0-1, numbers 2-5, splash 6-8, residual 9-11,
            // descriptions 12-13, prefab 14. A missing cell throws from the indexer.
            this.NameRu = row[0];
            this.NameEn = row[1];
            this.CostCredits = ParseFloat(row[2]);
            this.FireRate = ParseFloat(row[3]);
            this.Damage = ParseFloat(row[4]);
            this.Radius = ParseFloat(row[5]);
            // The splash and residual numbers are parsed even when their flag is false, so those
            // cells must still parse.
            this.IsSplash = ParseBool(row[6]);
            this.SplashDamage = ParseFloat(row[7]);
            this.SplashRadius = ParseFloat(row[8]);
            this.IsResidual = ParseBool(row[9]);
            this.ResidualDamage = ParseFloat(row[10]);
            // ResidualTime is nullable, but it is assigned from ParseTimeSpanAsSeconds, the same
            // parser used for the non-nullable DelayTime.
            this.ResidualTime = ParseTimeSpanAsSeconds(row[11]);
            this.DescriptionRu = row[12];
            this.DescriptionEn = row[13];
            this.Prefab = row[14];
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Arguments 0..14 follow the field order of the constructor.
            return String.Format("NameRu = {0}, NameEn = {1}, CostCredits = {2}, FireRate = {3}, Damage = {4}, Radius = {5}, IsSplash = {6}, SplashDamage = {7}, SplashRadius = {8}, IsResidual = {9}, ResidualDamage = {10}, ResidualTime = {11}, DescriptionRu = {12}, DescriptionEn = {13}, Prefab = {14}", NameRu, NameEn, CostCredits, FireRate, Damage, Radius, IsSplash, SplashDamage, SplashRadius, IsResidual, ResidualDamage, ResidualTime, DescriptionRu, DescriptionEn, Prefab);
        }
    }
}
