/*
 * Serves an in-memory list of cars through Web API actions: reading the whole list, reading it
 * through DataPreparation.Prepare with a ComboRequestJson, adding a car, and updating existing
 * cars by Id. Every controller instance shares the static Data list, and every read or write of it
 * happens under its lock, so concurrent requests never see a half-applied change.
 */
using ComboRox.Core;
using ComboRox.Models;
using ComboRox.Models.JsonObjects;
using DemosAPI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace DemosAPI.Controllers
{
    public class CarsController : ApiController
    {
        #region Get Methods
        /// <summary>
        /// Static so every request's controller instance shares one list; each use locks it.
        /// </summary>
        private static List<CarsModel> Data = new List<CarsModel>
        {
            new CarsModel { Id = Guid.NewGuid(), Make = "Opel", Model = "Astra"},
            new CarsModel { Id = Guid.NewGuid(), Make = "Mercedes", Model = "c220" },
            new CarsModel { Id = Guid.NewGuid(), Make = "KIA", Model = "Sportage" },
            new CarsModel { Id = Guid.NewGuid(), Make = "Audi", Model = "A8" },
            new CarsModel { Id = Guid.NewGuid(), Make = "Ford", Model = "Focus" },
            new CarsModel { Id = Guid.NewGuid(), Make = "Toyota", Model = "Auris" },
            new CarsModel { Id = Guid.NewGuid(), Make = "BMW", Model = "320" },
            new CarsModel { Id = Guid.NewGuid(), Make = "Reno", Model = "Laguna" }
        };

        public IEnumerable<CarsModel> GetAll()
        {
            // ToList hands back a new list, so callers enumerate it after the lock is released;
            // the CarsModel items in it are still the shared ones.
            lock (Data)
                return Data.ToList();
        }

        /// <summary>
        /// Api for ComboBox
        /// </summary>
        public IResultData Get([FromUri]ComboRequestJson request)
        {
            // The lock is held for the whole Prepare call, so no Insert or Update can change Data
            // while it runs.
            lock (Data)
                return DataPreparation.Prepare(Data, request);
        }
        #endregion
        #region Operations
        public CarsModel Insert(CarsModel car)
        {
            // A null car adds nothing and returns null; a non-null car is stored with whatever Id
            // it carries.
            if (null != car)
            {
                lock (Data)
                    Data.Add(car);
                return car;
            }
            else
                return null;
        }

        /// <summary>
        /// Each item must match an existing Id, else none is updated (404).
        /// </summary>
        public void Update(List<CarsModel> cars)
        {
            lock (Data)
            {
                // Every Id is checked before any change. With two items where only the second is
                // unknown, the call throws and the first stays unchanged.
                if (cars.Any(item => !Data.Any(x => x.Id == item.Id)))
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                foreach (var item in cars)
                {
                    // After the check, and under the same lock, el cannot be null; only Make,
                    // Model and Price are copied, and Id is left as is.
                    var el = Data.FirstOrDefault(x => x.Id == item.Id);
                    el.Make = item.Make;
                    el.Model = item.Model;
                    el.Price = item.Price;
                }
            }
        }
        #endregion
    }
}
