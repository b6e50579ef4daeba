namespace Geocoding.Microsoft
{
    /// <summary>
    /// The type entity associated with this location.
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// The address type is the most specific (fully resolved) address.
        /// </summary>
        Address,
        /// <summary>
        ///  Administrative division type at level 1
        /// </summary>
        AdminDivision1,
        /// <summary>
        /// Administrative division type at level 2
        /// </summary>
        AdminDivision2,
        /// <summary>
        ///  Administrative division type at level 3
        /// </summary>
        AdminDivision3,
        /// <summary>
        /// Represents administrative buildings, such as the City Hall.
        /// </summary>
        AdministrativeBuilding,
        /// <summary>
        /// Represents an administratative division.
        /// </summary>
        AdministrativeDivision,
        /// <summary>
        /// Represents agricultural structures, such as barns and silos.
        /// </summary>
        AgriculturalStructure,
        /// <summary>
        /// Represents airports.
        /// </summary>
        Airport,
        /// <summary>
        /// Represents runways. This value is not officially part of the official Bing Maps API, but is included in 
        /// the data used for geocoding in internal and consumer applications.
        /// </summary>
        AirportRunway,
        /// <summary>
        /// Represents amusement parks.
        /// </summary>
        AmusementPark,
        /// <summary>
        /// Represents ancient sites, such as ruins.
        /// </summary>
        AncientSite,
        /// <summary>
        /// 	 Represents aquariums.
        /// </summary>
        Aquarium,
        /// <summary>
        /// Represents archipelagos.
        /// </summary>
        Archipelago,
        /// <summary>
        /// Represents Autorails.
        /// </summary>
        Autorail,
        /// <summary>
        /// Represents basins.
        /// </summary>
        Basin,
        /// <summary>
        /// Represents battlefields.
        /// </summary>
        Battlefield,
        /// <summary>
        /// Represents bays.
        /// </summary>
        Bay,
        /// <summary>
        /// Represents beaches.
        /// </summary>
        Beach,
        /// <summary>
        /// Represents border posts.
        /// </summary>
        BorderPost,
        /// <summary>
        /// Represents bridges.
        /// </summary>
        Bridge,
        /// <summary>
        /// Represents a business category.
        /// </summary>
        BusinessCategory,
        /// <summary>
        /// Represents business centers.
        /// </summary>
        BusinessCenter,
        /// <summary>
        /// Represents a business name.
        /// </summary>
        BusinessName,
        /// <summary>
        /// Represents business structures.
        /// </summary>
        BusinessStructure,
        /// <summary>
        /// Represents bus stations.
        /// </summary>
        BusStation,
        /// <summary>
        /// Represents camps.
        /// </summary>
        Camp,
        /// <summary>
        /// Represents canals.
        /// </summary>
        Canal,
        /// <summary>
        /// Represents caves, such as caverns and grottoes.
        /// </summary>
        Cave,
        /// <summary>
        /// Represents celestial regions, such as the constellations and zodiac.
        /// </summary>
        CelestialFeature,
        /// <summary>
        /// Represents cemeteries.
        /// </summary>
        Cemetery,
        /// <summary>
        /// Represents a specific type of administrative division. 国/地区 数据来源
        /// </summary>
        Census1,
        /// <summary>
        /// Represents a specific type of administrative division.
        /// </summary>
        Census2,
        /// <summary>
        /// Represents subdivisions of a population area. 街道地区 精确到街道
        /// </summary>
        CensusDistrict,
        /// <summary>
        /// Represents channels.
        /// </summary>
        Channel,
        /// <summary>
        /// Represents churches.
        /// </summary>
        Church,
        /// <summary>
        /// Represents city halls.
        /// </summary>
        CityHall,
        /// <summary>
        /// Represents cliffs, such as precipices.
        /// </summary>
        Cliff,
        /// <summary>
        /// Represents climate regions.
        /// </summary>
        ClimateRegion,
        /// <summary>
        /// Represents coastlines.
        /// </summary>
        Coast,
        /// <summary>
        /// Represents community centers.
        /// </summary>
        CommunityCenter,
        /// <summary>
        /// Represents continents.
        /// </summary>
        Continent,
        /// <summary>
        /// Represents convention centers.
        /// </summary>
        ConventionCenter,
        /// <summary>
        /// The country/region.
        /// </summary>
        CountryRegion,
        /// <summary>
        /// Represents courthouses.
        /// </summary>
        Courthouse,
        /// <summary>
        /// Represents craters.
        /// </summary>
        Crater,
        /// <summary>
        /// Represents cultural regions.
        /// </summary>
        CulturalRegion,
        /// <summary>
        /// Represents currents.
        /// </summary>
        Current,
        /// <summary>
        /// Represents dams.
        /// </summary>
        Dam,
        /// <summary>
        /// Represents deltas.
        /// </summary>
        Delta,
        /// <summary>
        /// Represents a type of administrative division.
        /// </summary>
        Dependent,
        /// <summary>
        /// Represents deserts.
        /// </summary>
        Desert,
        /// <summary>
        /// Represents disputed areas.
        /// </summary>
        DisputedArea,
        /// <summary>
        /// Represents drainage basins.
        /// </summary>
        DrainageBasin,
        /// <summary>
        /// Represents dunes.
        /// </summary>
        Dune,
        /// <summary>
        /// Represents earthquake epicenters.
        /// </summary>
        EarthquakeEpicenter,
        /// <summary>
        /// Represents ecosystems.
        /// </summary>
        Ecoregion,
        /// <summary>
        /// Represents educational structures, such as schools and college buildings.
        /// </summary>
        EducationalStructure,
        /// <summary>
        /// Represents elevation zones.
        /// </summary>
        ElevationZone,
        /// <summary>
        /// Represents factories.
        /// </summary>
        Factory,
        /// <summary>
        /// Represents ferry routes.
        /// </summary>
        FerryRoute,
        /// <summary>
        /// Represents ferry terminals.
        /// </summary>
        FerryTerminal,
        /// <summary>
        /// Represents fish hatcheries.
        /// </summary>
        FishHatchery,
        /// <summary>
        /// Represents forests.
        /// </summary>
        Forest,
        /// <summary>
        /// Represents a former administrative division.
        /// </summary>
        FormerAdministrativeDivision,
        /// <summary>
        /// Represents a former political unit.
        /// </summary>
        FormerPoliticalUnit,
        /// <summary>
        /// Represents former sovereigns.
        /// </summary>
        FormerSovereign,
        /// <summary>
        /// Represents forts.
        /// </summary>
        Fort,
        /// <summary>
        /// Represents gardens.
        /// </summary>
        Garden,
        /// <summary>
        /// Represents geodetic features, such as levees, meridians, parallels, and quadrilaterals.
        /// </summary>
        GeodeticFeature,
        /// <summary>
        /// 	Represents a geopolitical entity or region, such as an administrative division or populated place.
        /// </summary>
        GeoEntity,
        /// <summary>
        /// Represents geographical poles, such as the north and south Poles.
        /// </summary>
        GeographicPole,
        /// <summary>
        /// Represents geysers.
        /// </summary>
        Geyser,
        /// <summary>
        /// Represents glaciers.
        /// </summary>
        Glacier,
        /// <summary>
        /// Represents golf courses.
        /// </summary>
        GolfCourse,
        /// <summary>
        /// Represents government structures, such as courthouses and city halls.
        /// </summary>
        GovernmentStructure,
        /// <summary>
        /// Represents heliports.
        /// </summary>
        Heliport,
        /// <summary>
        /// Represents hemispheres.
        /// </summary>
        Hemisphere,
        /// <summary>
        /// Represents higher education facilities.
        /// </summary>
        HigherEducationFacility,
        /// <summary>
        /// Represents historical sites.
        /// </summary>
        HistoricalSite,
        /// <summary>
        /// Represents hospitals.
        /// </summary>
        Hospital,
        /// <summary>
        /// Represents hot springs.
        /// </summary>
        HotSpring,
        /// <summary>
        /// Represents ice masses, such as glaciers and ice sheets.
        /// </summary>
        Ice,
        /// <summary>
        /// Represents indigenous peoples reserves.
        /// </summary>
        IndigenousPeoplesReserve,
        /// <summary>
        /// Represents structures that are used for industrial purposes.
        /// </summary>
        IndustrialStructure,
        /// <summary>
        ///  	Represents information centers.
        /// </summary>
        InformationCenter,
        /// <summary>
        ///  	Represents the International Date Line.
        /// </summary>
        InternationalDateline,
        /// <summary>
        /// Represents international organizations.
        /// </summary>
        InternationalOrganization,
        /// <summary>
        /// Represents islands.
        /// </summary>
        Island,
        /// <summary>
        /// Represents isthmuses.
        /// </summary>
        Isthmus,
        /// <summary>
        /// Represents junctions.
        /// </summary>
        Junction,
        /// <summary>
        /// Represents lakes.
        /// </summary>
        Lake,
        /// <summary>
        /// Represents land masses, such as landmasses and continents.
        /// </summary>
        LandArea,
        /// <summary>
        /// Represents landforms, such as terrain.
        /// </summary>
        Landform,
        /// <summary>
        /// Represents landmark buildings, such as castles, hotels, museums, casinos, and the Statue of Liberty.
        /// </summary>
        LandmarkBuilding,
        /// <summary>
        /// Represents latitude lines.
        /// </summary>
        LatitudeLine,
        /// <summary>
        /// Represents libraries.
        /// </summary>
        Library,
        /// <summary>
        /// Represents lighthouses.
        /// </summary>
        Lighthouse,
        /// <summary>
        /// Represents linguistic regions.
        /// </summary>
        LinguisticRegion,
        /// <summary>
        /// Represents longitude lines.
        /// </summary>
        LongitudeLine,
        /// <summary>
        /// Represents magnetic Poles.
        /// </summary>
        MagneticPole,
        /// <summary>
        /// Represents marinas.
        /// </summary>
        Marina,
        /// <summary>
        /// Represents markets.
        /// </summary>
        Market,
        /// <summary>
        /// Represents medical structures.
        /// </summary>
        MedicalStructure,
        /// <summary>
        ///  	Represents metro stations.
        /// </summary>
        MetroStation,
        /// <summary>
        /// Represents military bases.
        /// </summary>
        MilitaryBase,
        /// <summary>
        /// Represents mines.
        /// </summary>
        Mine,
        /// <summary>
        /// Represents missions.
        /// </summary>
        Mission,
        /// <summary>
        /// Represents monuments.
        /// </summary>
        Monument,
        /// <summary>
        /// Represents mosques.
        /// </summary>
        Mosque,
        /// <summary>
        /// Represents mountains.
        /// </summary>
        Mountain,
        /// <summary>
        /// Represents mountain ranges.
        /// </summary>
        MountainRange,
        /// <summary>
        /// Represents museums.
        /// </summary>
        Museum,
        /// <summary>
        /// Represents nautical structures, such as lightships and oil platforms.
        /// </summary>
        NauticalStructure,
        /// <summary>
        /// Represents navigational structures, such as lights, range lights, and daybeacons.
        /// </summary>
        NavigationalStructure,
        /// <summary>
        /// Represents neighborhoods.
        /// </summary>
        Neighborhood,
        /// <summary>
        /// Represents oases.
        /// </summary>
        Oasis,
        /// <summary>
        /// Represents a point of interest.
        /// </summary>
        ObservationPoint,
        /// <summary>
        /// Represents oceans.
        /// </summary>
        Ocean,
        /// <summary>
        /// Represents office buildings.
        /// </summary>
        OfficeBuilding,
        /// <summary>
        /// Represents parks.
        /// </summary>
        Park,
        /// <summary>
        /// Represents park-and-ride structures.
        /// </summary>
        ParkAndRide,
        /// <summary>
        /// Represents passes.
        /// </summary>
        Pass,
        /// <summary>
        /// Represents peninsulas.
        /// </summary>
        Peninsula,
        /// <summary>
        /// Represents plains.
        /// </summary>
        Plain,
        /// <summary>
        /// Represents planets.
        /// </summary>
        Planet,
        /// <summary>
        /// Represents plates.
        /// </summary>
        Plate,
        /// <summary>
        /// Represents plateaus.
        /// </summary>
        Plateau,
        /// <summary>
        /// Represents playing fields.
        /// </summary>
        PlayingField,
        /// <summary>
        /// Represents geographical poles.
        /// </summary>
        Pole,
        /// <summary>
        /// Represents police stations.
        /// </summary>
        PoliceStation,
        /// <summary>
        /// Represents a political unit.
        /// </summary>
        PoliticalUnit,
        /// <summary>
        /// Represents a populated place, such as a city, town, or village.
        /// </summary>
        PopulatedPlace,
        /// <summary>
        /// Represents a postal code or ZIP code.
        /// </summary>
        Postcode,
        /// <summary>
        /// Represents a specific level of postal code or ZIP code.
        /// </summary>
        Postcode1,
        /// <summary>
        /// Represents a specific level of postal code or ZIP code.
        /// </summary>
        Postcode2,
        /// <summary>
        /// Represents a specific level of postal code or ZIP code.
        /// </summary>
        Postcode3,
        /// <summary>
        /// Represents a specific level of postal code or ZIP code.
        /// </summary>
        Postcode4,
        /// <summary>
        /// Represents post offices.
        /// </summary>
        PostOffice,
        /// <summary>
        /// Represents power stations.
        /// </summary>
        PowerStation,
        /// <summary>
        /// Represents prisons.
        /// </summary>
        Prison,
        /// <summary>
        /// Represents promontories.
        /// </summary>
        Promontory,
        /// <summary>
        /// Represents a race tracks.
        /// </summary>
        RaceTrack,
        /// <summary>
        /// Represents railways.
        /// </summary>
        Railway,
        /// <summary>
        /// Represents railway stations.
        /// </summary>
        RailwayStation,
        /// <summary>
        /// Represents recreational structures, such as casinos, gyms, and community centers.
        /// </summary>
        RecreationalStructure,
        /// <summary>
        /// Represents reefs.
        /// </summary>
        Reef,
        /// <summary>
        /// Represents regions.
        /// </summary>
        Region,
        /// <summary>
        /// Represents religious regions.
        /// </summary>
        ReligiousRegion,
        /// <summary>
        /// Represents religious structures, such as churches and synagogues.
        /// </summary>
        ReligiousStructure,
        /// <summary>
        /// Represents research structures, such as laboratories and observatories.
        /// </summary>
        ResearchStructure,
        /// <summary>
        /// Represents reserves.
        /// </summary>
        Reserve,
        /// <summary>
        /// Represents residential structures, such as apartments and dormitories.
        /// </summary>
        ResidentialStructure,
        /// <summary>
        /// Represents rest areas.
        /// </summary>
        RestArea,
        /// <summary>
        /// Represents rivers.
        /// </summary>
        River,
        /// <summary>
        /// Represents roads.
        /// </summary>
        Road,
        /// <summary>
        /// Represents road blocks.
        /// </summary>
        RoadBlock,
        /// <summary>
        /// Represents road intersections.
        /// </summary>
        RoadIntersection,
        /// <summary>
        /// Represents ruins.
        /// </summary>
        Ruin,
        /// <summary>
        /// Represents satellites.
        /// </summary>
        Satellite,
        /// <summary>
        /// Represents schools.
        /// </summary>
        School,
        /// <summary>
        /// Represents Scientific Research Bases.
        /// </summary>
        ScientificResearchBase,
        /// <summary>
        /// Represents seas.
        /// </summary>
        Sea,
        /// <summary>
        /// Represents Seaplane Landing Areas.
        /// </summary>
        SeaplaneLandingArea,
        /// <summary>
        /// Represents ship wrecks.
        /// </summary>
        ShipWreck,
        /// <summary>
        /// Represents shopping centers.
        /// </summary>
        ShoppingCenter,
        /// <summary>
        /// Represents shrines.
        /// </summary>
        Shrine,
        /// <summary>
        ///  Represents sites.
        /// </summary>
        Site,
        /// <summary>
        /// Represents ski areas.
        /// </summary>
        SkiArea,
        /// <summary>
        /// Represents Sovereigns.
        /// </summary>
        Sovereign,
        /// <summary>
        /// Represents spot elevations.
        /// </summary>
        SpotElevation,
        /// <summary>
        /// Represents springs.
        /// </summary>
        Spring,
        /// <summary>
        /// Represents stadiums.
        /// </summary>
        Stadium,
        /// <summary>
        /// Represents statistical districts.
        /// </summary>
        StatisticalDistrict,
        /// <summary>
        /// Represents structures.
        /// </summary>
        Structure,
        /// <summary>
        /// Represents tectonic boundaries.
        /// </summary>
        TectonicBoundary,
        /// <summary>
        /// Represents tectonic features, such as rifts and thrusts.
        /// </summary>
        TectonicFeature,
        /// <summary>
        /// Represents temples.
        /// </summary>
        Temple,
        /// <summary>
        /// Represents time zones.
        /// </summary>
        TimeZone,
        /// <summary>
        /// Represents tourist structures.
        /// </summary>
        TouristStructure,
        /// <summary>
        /// Represents trails.
        /// </summary>
        Trail,
        /// <summary>
        /// Represents transportation structures, such as train and bus stations.
        /// </summary>
        TransportationStructure,
        /// <summary>
        /// Represents tunnels.
        /// </summary>
        Tunnel,
        /// <summary>
        /// Represents underwater features, such as banks and shoals.
        /// </summary>
        UnderwaterFeature,
        /// <summary>
        /// Represents urban regions.
        /// </summary>
        UrbanRegion,
        /// <summary>
        /// Represents valleys.
        /// </summary>
        Valley,
        /// <summary>
        /// Represents volcanos.
        /// </summary>
        Volcano,
        /// <summary>
        ///  Represents walls.
        /// </summary>
        Wall,
        /// <summary>
        /// Represents waterfalls.
        /// </summary>
        Waterfall,
        /// <summary>
        /// Represents waterfeatures.
        /// </summary>
        WaterFeature,
        /// <summary>
        /// Represents wells.
        /// </summary>
        Well,
        /// <summary>
        /// Represents wetlands.
        /// </summary>
        Wetland,
        /// <summary>
        /// Represents zoos.
        /// </summary>
        Zoo
    }
}
