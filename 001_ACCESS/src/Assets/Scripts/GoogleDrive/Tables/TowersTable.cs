using System;

using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
    /// <summary>
    /// Описывает таблицу башень.
    /// </summary>
    public class TowersTable : GoogleDocsTable<TowersTableItem>
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="TowersTable"/>, 
        /// используя строки таблиц.
        /// </summary>
        /// <param name="range">Таблица с описаниями башен.</param>
        public TowersTable(TableRange range)
        {
            // Every row after the header becomes a tower, including blank rows, so each row must
            // have at least 15 cells.
            if (range == null) throw new ArgumentNullException("range");

            // "Первую строку" мы пропускаем, т.к. в ней содержаться заголовки
            for (var i = 1; i < range.Rows.Count; i++)
                this.Add(new TowersTableItem(range.Rows[i].Items));
        }
    }
}
