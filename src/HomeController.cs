/*
 * Serves a JSON web API under api/Home that reads and writes four applet settings tables, an asset
 * list, incoming messages and an error log, all through the injected WebHookDB context. Each
 * applet insert endpoint replaces the table's first row inside a transaction and gives it a fixed
 * AppletNumber from 1 to 4. The matching Get endpoints and GetAllApp return that number as Id.
 * Messages posted to InsertData are read back by GetData, with the stored time passed through
 * Utilti.ToPersian. Failures in the endpoints that have a try/catch are written to the Logs table,
 * which GetLog returns whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using webHookApi.Model;
using webHookApi.util;
using Microsoft.AspNetCore.Cors;
namespace webHookApi.Controllers
{
    /// <summary>
    /// The [controller] token resolves to Home, so each action below is reached at api/Home/ plus
    /// its own Route, and the MyPolicy CORS policy applies to all of them.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("MyPolicy")]
    public class HomeController : ControllerBase
    {
        /// <summary>
        /// One context serves every action of this controller instance; the insert actions rely on
        /// its change tracker and its transactions.
        /// </summary>
        private readonly WebHookDB _webHookDb;
        public HomeController(WebHookDB webHookDb)
        {
            this._webHookDb = webHookDb;
        }
        [HttpGet]
        [Route("GetAllApp")]
        public IActionResult GetAllApp()
        {
            // Each FirstOrDefault reads one row with no ordering, or null when the table is empty.
            // Because the inserts replace rather than append, this is the last posted row while
            // the table holds one row. Example: after InserDataFirstApp with Text "a", data1 is {
            // Id = 1, Text = "a" }, and data2 is null if nothing was ever posted to the second
            // table.
            var data1 = _webHookDb.dataFirstApps.Select(x => new { Id = x.AppletNumber, Text = x.Text }).FirstOrDefault();
            var data2 = _webHookDb.dataSeconds.Select(x => new { Id = x.AppletNumber, Text = x.Text, Number = x.Number }).FirstOrDefault();
            var data3 = _webHookDb.dataThirds.Select(x => new { Id = x.AppletNumber, Number = x.Number }).FirstOrDefault();
            var data4 = _webHookDb.datafourts.Select(x => new { Id = x.AppletNumber, Number = x.Number }).FirstOrDefault();
            // The local names data1 to data4 become the JSON property names, so renaming them
            // changes the response shape.
            var listData = new { data1, data2, data3, data4 };
            return new JsonResult(listData);

        }
        [HttpGet]
        [Route("GetData")]
        public IActionResult GetData()
        {
            List<UserDataModel> userDataModel = new List<UserDataModel>();
            // Loads every stored message with no paging or filter.
            var userData = _webHookDb.UserData.ToList();
            foreach (var item in userData)
            {
                // The client sees BodyPlain as DataMessage and gets Date from Utilti.ToPersian
                // applied to the stored DateTime, not the raw value.
                userDataModel.Add(new UserDataModel
                {
                    Id = item.Id,
                    FromAddress = item.FromAddress,
                    DataMessage = item.BodyPlain,
                    Date = Utilti.ToPersian(item.DateTime)
                });
            }
            return new JsonResult(userDataModel);
        }
        [HttpGet]
        [Route("GetDataFirstApp")]
        public IActionResult GetDataFirstApp()
        {
            List<DataFirstAppModel> dataFirstAppModels = new List<DataFirstAppModel>();
            // Each row's AppletNumber is exposed as Id. The result is an empty list before the
            // first post, and a one-element list while the table holds only the row
            // InserDataFirstApp wrote.
            var dataApps = _webHookDb.dataFirstApps.ToList();
            foreach (var item in dataApps)
            {
                dataFirstAppModels.Add(new DataFirstAppModel
                {
                    Text = item.Text,
                    Id = item.AppletNumber
                });
            }
            return new JsonResult(dataFirstAppModels);

        }
        [HttpGet]
        [Route("GetDatasecondApp")]
        public IActionResult GetDatasecondApp()
        {
            List<DataSecondModel> dataSecondModels = new List<DataSecondModel>();
            // Same mapping as GetDataFirstApp, adding Number; the Id is AppletNumber 2 as written
            // by InserDataSecondApp.
            var dataApps = _webHookDb.dataSeconds.ToList();
            foreach (var item in dataApps)
            {
                dataSecondModels.Add(new DataSecondModel
                {
                    Text = item.Text,
                    Number = item.Number,
                    Id = item.AppletNumber
                });
            }
            return new JsonResult(dataSecondModels);

        }
        [HttpGet]
        [Route("GetDatafourthApp")]
        public IActionResult GetDatafourthApp()
        {
            List<DatafourtModel> datafourtModels = new List<DatafourtModel>();
            // Rows written by InsertDatafourthApp carry AppletNumber 4, which becomes Id here.
            var dataApps = _webHookDb.datafourts.ToList();
            foreach (var item in dataApps)
            {
                datafourtModels.Add(new DatafourtModel
                {
                    Number = item.Number,
                    Id = item.AppletNumber
                });
            }
            return new JsonResult(datafourtModels);

        }
        [HttpPost]
        [Route("InsertDatafourthApp")]
        public IActionResult InsertDatafourthApp([FromBody]DatafourtModel datafourtModel)
        {
            // Replaces the stored value in four steps. The first row, if any, is deleted and
            // saved; then a new row is added and saved. Only Commit makes both changes visible
            // together.
            try
            {
                // Declared inside try, so if any step throws, the transaction is disposed
                // uncommitted as the try block exits. That rolls back the delete before the catch
                // writes its log entry outside the transaction.
                using var transaction = _webHookDb.Database.BeginTransaction();
                // Only one existing row is removed, so the table stays at one row only if it held
                // at most one before this call.
                var item = _webHookDb.datafourts.FirstOrDefault();
                if (item != null)
                {
                    _webHookDb.datafourts.Remove(item);
                    _webHookDb.SaveChanges();
                }
                // AppletNumber is fixed at 4 whatever the client sends; the model's Id is ignored,
                // and 4 becomes the Id in GetDatafourthApp and GetAllApp.
                _webHookDb.datafourts.Add(new Datafourt
                {
                    Number = datafourtModel.Number,
                    AppletNumber = 4
                });
                _webHookDb.SaveChanges();
                transaction.Commit();
                return Ok("ok");
            }
            catch (Exception ex)
            {
                // Detaches the pending remove and add, so the following SaveChanges writes only
                // the Log row instead of retrying the failed changes.
                _webHookDb.ChangeTracker.Clear();
                _webHookDb.Logs.Add(new Log
                {
                    Messsage = ex.Message
                });
                _webHookDb.SaveChanges();
                // The exception message goes both to the Logs table and back to the caller as the
                // 400 body.
                return BadRequest(ex.Message);
            }


        }

        [HttpGet]
        [Route("GetDataThirdApp")]
        public IActionResult GetDataThirdApp()
        {
            List<DataThirdModel> datathirdModels = new List<DataThirdModel>();
            // Rows written by InserDataThirdApp carry AppletNumber 3, which becomes Id here.
            var dataApps = _webHookDb.dataThirds.ToList();
            foreach (var item in dataApps)
            {
                datathirdModels.Add(new DataThirdModel
                {
                    Number = item.Number,
                    Id = item.AppletNumber
                });
            }
            return new JsonResult(datathirdModels);


        }

        [HttpPost]
        [Route("InserDataThirdApp")]
        public IActionResult InserDataThirdApp([FromBody]DataThirdModel dataThirdModel)
        {
            try
            {
                // Same replace-in-a-transaction steps and rollback-before-log order as
                // InsertDatafourthApp.
                using var transaction = _webHookDb.Database.BeginTransaction();
                var item = _webHookDb.dataThirds.FirstOrDefault();
                if (item != null)
                {
                    _webHookDb.dataThirds.Remove(item);
                    _webHookDb.SaveChanges();
                }
                // AppletNumber is fixed at 3, and only Number is taken from the request.
                _webHookDb.dataThirds.Add(new DataThird
                {
                    Number = dataThirdModel.Number,
                    AppletNumber = 3
                });
                _webHookDb.SaveChanges();
                transaction.Commit();
                return Ok("ok");
            }
            catch (Exception ex)
            {
                _webHookDb.ChangeTracker.Clear();
                _webHookDb.Logs.Add(new Log
                {
                    Messsage = ex.Message
                });
                _webHookDb.SaveChanges();
                return BadRequest(ex.Message);
            }


        }

        [HttpPost]
        [Route("InserDatasecondApp")]
        public IActionResult InserDataSecondApp([FromBody]DataSecondModel dataSecondModel)
        {
            try
            {
                // Same replace pattern as the other applet inserts; the new row stores both Text
                // and Number with AppletNumber 2.
                using var transaction = _webHookDb.Database.BeginTransaction();
                var item = _webHookDb.dataSeconds.FirstOrDefault();
                if (item != null)
                {
                    _webHookDb.dataSeconds.Remove(item);
                    _webHookDb.SaveChanges();
                }
                _webHookDb.dataSeconds.Add(new DataSecond
                {
                    Text = dataSecondModel.Text,
                    Number = dataSecondModel.Number,
                    AppletNumber = 2
                });
                _webHookDb.SaveChanges();
                transaction.Commit();
                return Ok("ok");
            }
            catch (Exception ex)
            {
                _webHookDb.ChangeTracker.Clear();
                _webHookDb.Logs.Add(new Log
                {
                    Messsage = ex.Message
                });
                _webHookDb.SaveChanges();
                return BadRequest(ex.Message);
            }
        }
        [HttpPost]
        [Route("InserDataFirstApp")]
        public IActionResult InserDataFirstApp([FromBody]DataFirstAppModel dataFirstAppModel)
        {

            try
            {
                // Same replace pattern; the new row stores only Text, with AppletNumber 1.
                using var transaction = _webHookDb.Database.BeginTransaction();
                var item = _webHookDb.dataFirstApps.FirstOrDefault();
                if (item != null)
                {
                    _webHookDb.dataFirstApps.Remove(item);
                    _webHookDb.SaveChanges();
                }
                _webHookDb.dataFirstApps.Add(new DataFirstApp
                {
                    Text = dataFirstAppModel.Text,
                    AppletNumber = 1
                });
                _webHookDb.SaveChanges();
                transaction.Commit();
                return Ok("ok");
            }
            catch (Exception ex)
            {
                // Clearing the tracker before logging keeps the failed DataFirstApp changes out of
                // the log save.
                _webHookDb.ChangeTracker.Clear();
                _webHookDb.Logs.Add(new Log
                {
                    Messsage = ex.Message
                });
                _webHookDb.SaveChanges();
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("GetLog")]
        public IActionResult GetLog()
        {
            // Returns the entire Logs table, including the messages recorded by the catch blocks
            // above.
            return new JsonResult(_webHookDb.Logs.ToList());
        }

        [HttpGet]
        [Route("GetAssests")]
        public IActionResult GetAssests()
        {

            // Returns every asset row; InsertDataAssest appends rather than replaces, so this list
            // grows with each post.
            return new JsonResult(_webHookDb.assests.ToList());

        }
        [HttpPost]
        [Route("InsertDataAssest")]
        public async Task<IActionResult> InsertDataAssest([FromBody]DataAssetInput dataAssetInput)
        {
            // Unlike the applet inserts, this appends a row on every call, with no replacement,
            // transaction or catch. A failure here is therefore not written to Logs.
            _webHookDb.assests.Add(new Assest
            {
                Text = dataAssetInput.Text,
                Number = dataAssetInput.Number
            });
            _webHookDb.SaveChanges();
            return new JsonResult("ok");
        }
        [HttpPost]
        [Route("InsertData")]
        public async Task<IActionResult> InsertData([FromBody] ModelData Data)
        {
            try
            {
                // DateTime is taken from the server's local clock at insert time, not from the
                // request.
                _webHookDb.UserData.Add(new UserData
                {
                    FromAddress = Data.FromAddress,
                    BodyPlain = Data.BodyPlain,
                    DateTime = DateTime.Now
                });
                await _webHookDb.SaveChangesAsync();
                // On success, echoes the sender address back as the JSON body.
                return new JsonResult(Data.FromAddress);
            }
            catch (Exception ex)
            {
                // Drops the failed UserData entity so only the Log row is saved next.
                _webHookDb.ChangeTracker.Clear();
                _webHookDb.Logs.Add(new Log
                {
                    Messsage = ex.Message
                });
                _webHookDb.SaveChanges();
                return BadRequest(ex.Message);
            }
        }
    }
}
