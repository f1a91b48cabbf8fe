/*
 * Wraps an async SQLite connection that reads, clears and saves BELVILORData rows, with the
 * constructor creating the table first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace ElriVia.Data
{
    public class BELVILORDatabase
    {
        readonly SQLiteAsyncConnection database;

        public BELVILORDatabase(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            // Blocks until the table exists, so later queries find it; an existing table is kept.
            database.CreateTableAsync<BELVILORData>().Wait();
        }

        public Task<List<BELVILORData>> GetNewsAsync()
        {
            return database.Table<BELVILORData>().ToListAsync();
        }
        public Task<int> DeleteNewsAsync() 
        {
            return database.DeleteAllAsync<BELVILORData>();
        }
        public Task<int> SaveNewsAsync(BELVILORData news)
        {
            // An ID of 0 marks a row never inserted, so it is inserted and gets an ID; any other
            // ID updates that row.
            if (news.ID != 0)
            {
                return database.UpdateAsync(news);
            }
            else
            {
                return database.InsertAsync(news);
            }
        }
    }
}
